/*
 * Registers a document's existing PDF with the DocOne service and stores the returned id on the
 * document. The handler loads the detail by its two numbers and checks the file through
 * IFileService. It then builds a DocOneFile from the detail's company, product, creation date and
 * buyer name, inserts it, links the id to the detail and commits.
 */
using MediatR;
using valdaRia.Core.Domain.Commands;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Interfaces;
using valdaRia.Domain.Core.Notifications;
using ZonedDateTime;

namespace valdaRia.Core.Domain.CommandHandlers
{
    /// <summary>
    /// Records a document's PDF (its Pdfpath) as its DocOne file and links the document to it.
    /// </summary>
    public class FixMissingDocOneFileCommandHandler(
        IUnitOfWork uow,
        IMediatorHandler bus,
        IDomainNotificationHandler notifications,
        IJobTaskDetailRepository jobTaskDetailRepository,
        IETaxGoToneService valdaRiaToneService,
        IFileService fileService)
        : CommandHandler(uow, bus, notifications),
        IRequestHandler<FixMissingDocOneFileCommand, bool>
    {
        public async Task<bool> Handle(FixMissingDocOneFileCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            var jobTaskDetail = await jobTaskDetailRepository.GetByKey(request.ETaxNo, request.DocumentNo);
            // A missing detail, an empty path and a file that does not exist all give the same
            // "PDF file not found" error. The null-conditional read and the short-circuit keep
            // ExistsAsync from running without a path.
            if (string.IsNullOrEmpty(jobTaskDetail?.Pdfpath) || !await fileService.ExistsAsync(jobTaskDetail.Pdfpath))
            {
                NotifyError(nameof(FixMissingDocOneFileCommand), "PDF file not found");
                return false;
            }

            // A relative path is resolved against the process's current directory before being
            // split. For example, "/data/a/inv1.pdf" gives FileName "inv1.pdf" and AbsolutePath
            // "/data/a".
            var pdfPath = Path.GetFullPath(jobTaskDetail.Pdfpath);
            // DateCycle keeps only the date part of the detail's creation time.
            var docOneFile = new DocOneFile
            {
                CustomerCode = jobTaskDetail.CompanyCode,
                ProductCode = jobTaskDetail.ProductCode,
                DateCycle = jobTaskDetail.DateCreated.Date,
                AccountName = jobTaskDetail.BuyerName,
                DateCreated = ZonedDateTimeHelper.Now,
                FileName = Path.GetFileName(pdfPath),
                AbsolutePath = Path.GetDirectoryName(pdfPath)
            };
            // Only the first element of the returned results decides success.
            var result = (await valdaRiaToneService.InsertDocOneFile(docOneFile))[0];
            if (!result.IsSuccess)
            {
                NotifyError(nameof(FixMissingDocOneFileCommand), result.Message);
                return false;
            }

            // The id is read back from the DocOneFile object that was passed to InsertDocOneFile,
            // not from the result. The detail is tracked from GetByKey, so Commit saves the link.
            jobTaskDetail.PdfDocOneFileId = docOneFile.DocId;
            return await Commit();
        }
    }
}
