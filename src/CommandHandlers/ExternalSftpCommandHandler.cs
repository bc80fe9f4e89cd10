/*
 * Uploads a local file to an external SFTP server for one task detail when an
 * UploadExternalSftpCommand is handled. Handle validates the command, loads the task detail, then
 * the company and product it names, and builds an SftpClient from their settings. The upload runs
 * under a retry policy and creates any missing remote folders through CreateDirectory. Each
 * failure is reported as a stored error event carrying the request's ETaxNo, and then Handle
 * returns false.
 */
using valdaRia.Core.Domain.Helpers;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Interfaces;
using Exceptionless;
using valdaRia.Domain.Core.Events;
using valdaRia.Domain.Core.Models;
using valdaRia.Domain.Core.Notifications;
using valdaRia.Delivery.Domain.Commands.ExternalSftp;
using MediatR;
using Microsoft.Extensions.Options;
using Polly;
using Renci.SshNet;
using System.Text;

namespace valdaRia.Delivery.Domain.CommandHandlers
{
    public class ExternalSftpCommandHandler : CommandHandler
        , IRequestHandler<UploadExternalSftpCommand, bool>
    {
        private readonly IJobTaskDetailRepository jobTaskDetailRepository;
        private readonly ICompanyRepository companyRepository;
        private readonly IProductRepository productRepository;

        public ExternalSftpCommandHandler(
            IUnitOfWork uow,
            IMediatorHandler bus,
            IDomainNotificationHandler notifications,
            IJobTaskDetailRepository jobTaskDetailRepository,
            ICompanyRepository companyRepository,
            IProductRepository productRepository
            ) : base(uow, bus, notifications)
        {
            this.jobTaskDetailRepository = jobTaskDetailRepository;
            this.companyRepository = companyRepository;
            this.productRepository = productRepository;
        }

        public async Task<bool> Handle(UploadExternalSftpCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            var jobTaskDetail = await jobTaskDetailRepository.GetByKey(request.ETaxNo, request.DocumentNo);
            if (jobTaskDetail == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeExternalSftp, EventTypes.ERROR, "JobTaskDetail not found", request.ETaxNo));
                return false;
            }

            var company = await companyRepository.GetByCompanyCode(jobTaskDetail.CompanyCode);
            if (company == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeExternalSftp, EventTypes.ERROR, "Company not found", request.ETaxNo));
                return false;
            }

            var product = await productRepository.GetProductDetailByCompany(jobTaskDetail.ProductCode, jobTaskDetail.CompanyCode, jobTaskDetail.TemplateNo);
            if (product == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeExternalSftp, EventTypes.ERROR, "Product not found", request.ETaxNo));
                return false;
            }

            // Only SocketException triggers a retry, up to three more times ten seconds apart, so
            // there are at most four attempts. Any other exception, or the last SocketException,
            // falls through to the catch block.
            var retryPolicy = Policy.Handle<System.Net.Sockets.SocketException>()
                .WaitAndRetryAsync(3, _ => TimeSpan.FromSeconds(10));

            // The client is built before the try block, so an exception while reading or
            // decrypting the settings reaches the caller instead of becoming a false result.
            var sftpClient = CreateSftpClient(company, product);

            try
            {
                return await retryPolicy.ExecuteAsync(async () =>
                {
                    sftpClient.Connect();
                    // A client that reports it is not connected without throwing returns false at
                    // once, with no retry.
                    if (!sftpClient.IsConnected)
                    {
                        await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeExternalSftp, EventTypes.ERROR, "sFTP Client connect fail", request.ETaxNo));
                        return false;
                    }

                    // Only the target's parent folder is checked. If it is missing, every level of
                    // the path is checked and created as needed.
                    if (!sftpClient.Exists(Path.GetDirectoryName(request.Target)))
                    {
                        CreateDirectory(sftpClient, request.Target);
                    }

                    using var fileStream = new FileStream(request.Source, FileMode.Open, FileAccess.Read);
                    // IsOverride is passed as the flag that allows an existing remote file to be
                    // replaced.
                    sftpClient.UploadFile(fileStream, request.Target, request.IsOverride);
                    // Disconnect is reached only on success; on an exception the finally block's
                    // Dispose releases the client.
                    sftpClient.Disconnect();
                    return true;
                });
            }
            catch (Exception ex)
            {
                ex.ToExceptionless().Submit();
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypeExternalSftp, EventTypes.ERROR, ex.Message, request.ETaxNo));
                return false;
            }
            finally
            {
                sftpClient?.Dispose();
            }
        }

        /// <summary>
        /// Each setting falls back from product to company on its own, so the host can come from
        /// the product while the password comes from the company. Host, username and password are
        /// stored encrypted and decrypted here, but port is not. When neither record has a port,
        /// reading Value throws.
        /// </summary>
        private static SftpClient CreateSftpClient(Company company, Product product)
        {
            var host = EncryptionHelper.Decrypt(product.ExternalSftphost ?? company.ExternalSftphost);
            var port = (product.ExternalSftpport ?? company.ExternalSftpport).Value;
            var username = EncryptionHelper.Decrypt(product.ExternalSftpusername ?? company.ExternalSftpusername);
            var password = EncryptionHelper.Decrypt(product.ExternalSftppassword ?? company.ExternalSftppassword);

            return new SftpClient(host, port, username, password);
        }

        /// <summary>
        /// Creates each folder of the target from the root down. The last segment is skipped as the
        /// file name, and empty segments from leading or doubled slashes are skipped too. For
        /// "/in/docs/a.pdf" the split gives "", "in", "docs" and "a.pdf", so "/in" and then
        /// "/in/docs" are created if absent. A relative "in/a.pdf" also yields "/in". Nothing
        /// happens unless the client is connected.
        /// </summary>
        private static void CreateDirectory(SftpClient sftpClient, string target)
        {
            if (sftpClient.IsConnected)
            {
                var sb = new StringBuilder();
                int count = 0;
                var dirs = target.Split("/");
                foreach (string dr in dirs)
                {
                    count++;
                    if (count == dirs.Length) break;
                    if (!string.IsNullOrEmpty(dr))
                    {
                        sb.Append("/" + dr);
                        if (!sftpClient.Exists(sb.ToString()))
                        {
                            sftpClient.CreateDirectory(sb.ToString());
                        }
                    }
                }
            }
        }
    }
}
