/*
 * Emails a document's PDF to its buyer and keeps the delivery records and statuses of
 * JobTaskDetail. SendDocumentToBuyer loads the detail and its document type, then builds the
 * subject and the address list. It sends one mail per address through a client from
 * CreateSmtpClient and has RecordAttemptAsync update the EmailDeliveryReport rows for each
 * address. The only save comes at the end, through jobTaskDetailRepository. UpdateRDStatusAsync
 * separately stores an RD status id on the detail.
 */
using System.Net.Mail;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Core.Domain.Models;
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Domain.Core.Models;
using ZonedDateTime;

namespace valdaRia.Core.Domain.Services
{
    public class JobTaskDetailService(IJobTaskDetailRepository jobTaskDetailRepository, IEmailDeliveryReportRepository emailDeliveryReportRepository,
        IDocumentRepository documentRepository, IOptions<MailSettings> mailOptions) : IJobTaskDetailService
    {
        /// <summary>
        /// One mail per address, titled with the document name in the language ("th..." for Thai,
        /// English otherwise); each attempt is recorded and the result becomes the detail's
        /// EmailStatus. True when every address was sent to.
        /// </summary>
        public async Task<bool> SendDocumentToBuyer(string eTaxNo, string documentNo, string language, CancellationToken cancellationToken = default)
        {
            var detail = await jobTaskDetailRepository.GetByKey(eTaxNo, documentNo);
            // An unknown document returns false with no report and no status change.
            if (detail == null)
            {
                return false;
            }

            // The document may be null, and the subject then falls back to just the number. For
            // example, language "th-TH" picks DocumentNameTh, while "en" or null picks
            // DocumentNameEn. A missing name with document number "INV001" gives " INV001", which
            // Trim turns into "INV001".
            var document = await documentRepository.GetByIdAsync(detail.DocumentType);
            var subject = $"{(language?.StartsWith("th") == true ? document?.DocumentNameTh : document?.DocumentNameEn)} {detail.DocumentNo}".Trim();
            var addresses = $"{detail.EmailAddress1},{detail.EmailAddress2}".ToLower()
                .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct().ToList();
            var settings = mailOptions.Value;

            // With no addresses the loop never runs and the result is false, so EmailStatus
            // becomes FAIL. One failed address makes the whole result false, while the remaining
            // addresses are still tried.
            var isSuccess = addresses.Count > 0;
            foreach (var address in addresses)
            {
                // Null means this address was sent to; an exception message means it failed.
                string rejectReason = null;
                try
                {
                    // Any exception from building or sending the mail, such as an invalid address
                    // or an unreadable PDF, is caught below and becomes this address's reject
                    // reason.
                    using var message = new MailMessage(settings.From, address, subject, subject);
                    message.Attachments.Add(new Attachment(detail.Pdfpath));
                    // A new client for each address; disposing the message also disposes its
                    // attachment.
                    using var client = CreateSmtpClient(settings);
                    await client.SendMailAsync(message, cancellationToken);
                }
                catch (Exception ex)
                {
                    // The catch also takes cancellation, so a cancelled token records each
                    // remaining address as failed instead of ending the loop.
                    rejectReason = ex.Message;
                    isSuccess = false;
                }
                // Runs for every address, whether the send succeeded or failed.
                await RecordAttemptAsync(detail, address, rejectReason);
            }

            // Stored as the enum name, "SUCCESS" or "FAIL".
            detail.EmailStatus = (isSuccess ? DeliveryStatus.SUCCESS : DeliveryStatus.FAIL).ToString();
            // This is the only save in the method; the report rows that RecordAttemptAsync added
            // or changed are not saved on their own.
            await jobTaskDetailRepository.SaveChangesAsync();
            return isSuccess;
        }

        /// <summary>
        /// A failed report of the address is stamped with this attempt, so the retry round that read
        /// it (reports sent before the round began) does not read it again; otherwise a report is added.
        /// </summary>
        private async Task RecordAttemptAsync(JobTaskDetail detail, string address, string rejectReason)
        {
            // The status text follows the enum names, which matches the FAIL filter below.
            var status = (rejectReason == null ? DeliveryStatus.SUCCESS : DeliveryStatus.FAIL).ToString();
            // Loads every earlier failed report for this document and address, so one attempt can
            // resolve several of them.
            var failed = await emailDeliveryReportRepository.GetAll()
                .Where(x => x.EtaxNo == detail.EtaxNo && x.DocumentNo == detail.DocumentNo && x.Email == address && x.Status == nameof(DeliveryStatus.FAIL))
                .ToListAsync();
            // With no earlier failure, the new report joins the list so the loop below fills it in
            // like the others. A success after an earlier success therefore adds another row.
            if (failed.Count == 0)
            {
                var report = new EmailDeliveryReport { EtaxNo = detail.EtaxNo, DocumentNo = detail.DocumentNo, Email = address };
                emailDeliveryReportRepository.Add(report);
                failed.Add(report);
            }

            foreach (var report in failed)
            {
                // A success turns all earlier failures into SUCCESS with a null reason; a failure
                // stamps them with the new reason and time. For example, two FAIL rows followed by
                // a success become two SUCCESS rows, and no new row is added.
                report.Status = status;
                report.RejectReason = rejectReason;
                report.DateSent = ZonedDateTimeHelper.Now;
            }
        }

        private static SmtpClient CreateSmtpClient(MailSettings settings)
        {
            // A pickup directory takes precedence over Host. The directory is created if missing,
            // and each mail is written into it as a file instead of going over the network.
            if (!string.IsNullOrEmpty(settings.PickupDirectory))
            {
                var pickupDirectory = Directory.CreateDirectory(settings.PickupDirectory).FullName;
                return new SmtpClient { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = pickupDirectory };
            }

            // Port defaults to 25 in MailSettings; credentials are set only when a user name is
            // given.
            var client = new SmtpClient(settings.Host, settings.Port) { EnableSsl = settings.EnableSsl };
            if (!string.IsNullOrEmpty(settings.UserName))
            {
                client.Credentials = new System.Net.NetworkCredential(settings.UserName, settings.Password);
            }
            return client;
        }

        /// <summary>
        /// Does nothing when the document is unknown.
        /// </summary>
        public async Task UpdateRDStatusAsync(string eTaxNo, string documentNo, TransferRdStatus status)
        {
            var detail = await jobTaskDetailRepository.GetByKey(eTaxNo, documentNo);
            if (detail != null)
            {
                // Stores the enum's number, for example 2 for ReGenerateXml.
                detail.RdstatusId = (int)status;
                await jobTaskDetailRepository.SaveChangesAsync();
            }
        }
    }
}
