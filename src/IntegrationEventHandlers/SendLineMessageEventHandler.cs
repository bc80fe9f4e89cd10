/*
 * Handles a LINE delivery event. It checks the job task request id, looks up the document's job
 * task detail, template token and company, builds a shortened download link, and pushes a Flex
 * message with that link to the requester's LINE user. Each failed check is logged to
 * Exceptionless and ends the handler without updating anything. After the push, the job task
 * request is marked Completed with the e-tax number, document number and link, and then saved.
 * Only the first document of the request supplies the number, date, seller name and buyer tax
 * scheme.
 */
using EventBus.Abstractions;
using valdaRia.Core.Domain.EventHandlers;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Core.Domain.ViewModels;
using valdaRia.Delivery.Domain.Events;
using valdaRia.Delivery.Domain.Extensions;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.ViewModels.LineMessaging;
using Exceptionless;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers
{
    public class SendLineMessageEventHandler(
        IEventBus bus,
        IServiceScopeFactory serviceScopeFactory,
        IOptionsSnapshot<Core.Domain.Models.AppSettings> appSettingsOptions,
        ILineMessageService lineMessageService,
        IShortenUrlService shortenUrlService,
        ICompanyRepository companyRepository,
        ITemplateTokenRepository templateTokenRepository,
        IJobTaskDetailRepository jobTaskDetailRepository,
        IJobTaskRequestsRepository jobTaskRequestsRepository)
        : IntegrationEventHandler(bus, serviceScopeFactory), IIntegrationEventHandler<SendLineMessageEvent>
    {
        private readonly ILineMessageService lineMessageService = lineMessageService;
        private readonly IJobTaskRequestsRepository jobTaskRequestsRepository = jobTaskRequestsRepository;
        private readonly IShortenUrlService shortenUrlService = shortenUrlService;
        private readonly ICompanyRepository companyRepository = companyRepository;
        private readonly ITemplateTokenRepository templateTokenRepository = templateTokenRepository;
        private readonly IJobTaskDetailRepository jobTaskDetailRepository = jobTaskDetailRepository;
        private readonly IOptionsSnapshot<Core.Domain.Models.AppSettings> appSettingsOptions = appSettingsOptions;
        /// <summary>
        /// Read on each access; IOptionsSnapshot gives the settings as bound for the current scope.
        /// </summary>
        private Core.Domain.Models.AppSettings AppSettings => appSettingsOptions.Value;


        public async Task Handle(SendLineMessageEvent @event)
        {
            // Both an unparsable id and Guid.Empty stop the handler here, before any repository
            // call.
            if (!Guid.TryParse(@event.DocRequestDelivery.DeliveryInfo.JobTaskRequestId, out Guid jobTaskRequestId)
                || jobTaskRequestId == Guid.Empty)
            {
                _ = ExceptionlessClient.Default
                    .CreateLog("SendLineMessageEvent", "Invalid JobTaskRequestId", Exceptionless.Logging.LogLevel.Error)
                    .AddObject(@event.DocRequestDelivery.DeliveryInfo.JobTaskRequestId, "JobTaskRequestId")
                    .AddTags(LogTagGroup.LineDelivery)
                    .Submit();

                return;
            }


            // FirstOrDefault gives null when Documents is empty.
            string documentNo = @event.DocRequestDelivery.Documents
                .Select(it => it.Header.ExchangedDocument.Id)
                .FirstOrDefault();

            var jobTaskDetail = await jobTaskDetailRepository.GetByKey(@event.ETaxNo, documentNo);
            var templateToken = await templateTokenRepository.GetByToken(@event.DocRequestDelivery.DeliveryInfo.TemplateToken);
            // The company is found through the template token's company code, not through anything
            // in the document.
            var company = await companyRepository.GetByCompanyCode(templateToken.CompanyCode);

            // The creation date is read with th-TH culture rules; it later feeds the key inside
            // the download link.
            if (!DateTime.TryParse(@event.DocRequestDelivery.Documents
                .Select(it => it.Header.ExchangedDocument.CreationDateTime)
                .FirstOrDefault(),
                CultureInfo.GetCultureInfo("th-TH"),
                DateTimeStyles.None,
                out DateTime dateCreated))
            {
                _ = ExceptionlessClient.Default
                    .CreateLog("SendLineMessageEvent", "Unable to parse creation date from document header.", Exceptionless.Logging.LogLevel.Error)
                    .AddTags(LogTagGroup.LineDelivery)
                    .Submit();

                return;
            }

            // A missing detail or DocOne file gives 0, which GetDownloadUri refuses.
            long documentId = jobTaskDetail?.PdfDocOneFileId ?? 0;

            string companyCode = templateToken.CompanyCode;
            // Also returns null when the company has no hash key or subdomain.
            var documentUri = await GetDownloadUri(dateCreated, company.SubDomain, documentId, companyCode, company.HashKey);

            if (documentUri == null || string.IsNullOrEmpty(documentUri.ToString()))
            {
                _ = ExceptionlessClient.Default
                    .CreateLog("SendLineMessageEvent", "Unable to create a valid document URL.", Exceptionless.Logging.LogLevel.Error)
                    .AddObject(templateToken.CompanyCode, "CompanyCode")
                    .AddTags(LogTagGroup.LineDelivery)
                    .Submit();

                return;
            }

            // The request was checked above only as a Guid; the record itself is loaded here,
            // after the link exists.
            var jobTaskRequest = await jobTaskRequestsRepository.GetJobRequestByKey(jobTaskRequestId);

            string lineUserId = jobTaskRequest.LineUserId;
            string lineDisplayName = jobTaskRequest.BuyerName;
            string companyName = @event.DocRequestDelivery.Documents
                .Select(it => it.Header.SellerTradeParty.Name)
                .FirstOrDefault();

            string buyerTaxScheme = @event.DocRequestDelivery.Documents
               .Select(it => it.Header.BuyerTradeParty.TaxIdSchemeId)
               .FirstOrDefault();

            var messagePayload = CreateFlexPushMessageRequest(lineUserId, lineDisplayName, companyName, documentNo, buyerTaxScheme, documentUri);

            // The token comes from the event, so each call can use a different LINE channel.
            var response = await lineMessageService.SendPushMessageAsync(messagePayload, @event.ChannelAccessToken);

            // A failed push is only logged; the request below is still marked Completed and saved
            // either way.
            if (response is SendLineMessageErrorResponse)
            {
                _ = ExceptionlessClient.Default
                   .CreateLog("SendLineMessageEvent", "Failed to send LINE message.", Exceptionless.Logging.LogLevel.Error)
                   .AddObject(response, "response")
                   .AddTags(LogTagGroup.LineDelivery)
                   .Submit();
            }

            // Records which document and link answered the request.
            jobTaskRequest.StatusId = Models.Constants.StatusConstants.Completed;
            jobTaskRequest.ETaxNo = @event.ETaxNo;
            jobTaskRequest.DocumentNo = documentNo;
            jobTaskRequest.DocumentUri = documentUri;
            jobTaskRequestsRepository.Update(jobTaskRequest);

            int result = await jobTaskRequestsRepository.SaveChangesAsync();

            // A save that reports no changed rows is logged but not retried.
            if (result <= 0)
            {
                _ = ExceptionlessClient.Default
                    .CreateLog("SendLineMessageEvent", "Failed to update request status.", Exceptionless.Logging.LogLevel.Error)
                    .AddObject(@event.ETaxNo, "eTaxNo")
                    .AddTags(LogTagGroup.LineDelivery)
                    .Submit();
            }
        }

        /// <summary>
        /// Builds the LINE push request: one Flex bubble whose body greets the user, names the
        /// seller and document and gives a password hint, and whose footer holds a Download button
        /// that opens the document link.
        /// </summary>
        private static SendLineMessageRequest CreateFlexPushMessageRequest(
            string lineUserId,
            string lineDisplayName,
            string companyName,
            string documentNo,
            string buyerTaxScheme,
            Uri documentUri)
        {
            // The hint depends on the buyer's tax id scheme. TXID, NIDN and CCPT each get a
            // sentence, and any other value, null included, gives empty text.
            string message = buyerTaxScheme switch
            {
                "TXID" => "The password to access the file is your company tax ID.",
                "NIDN" => "The password to access the file is your last 4 digits of Thai National ID Card no.",
                "CCPT" => "The password to access the file is your passport number.",
                _ => string.Empty
            };

            var body = new LineMessageBodyModel()
            {
                Type = "box",
                Layout = "vertical",
                Contents =
                [
                    new()
                    {
                        // In LINE Flex text, spans in Contents take the place of Text when
                        // present, so the user sees a regular "Dear " followed by the name in the
                        // bold style.
                        Type = "text",
                        Text = $"Dear {lineDisplayName}",
                        Weight = "bold",
                        Size = "lg",
                        Color = "#1C1C22",
                        Contents =
                        [
                            new ()
                            {
                                Type = "span",
                                Text = "Dear ",
                                Weight = "regular"
                            },
                            new ()
                            {
                                Type = "span",
                                Text = lineDisplayName,
                            }
                        ],
                    },
                    new()
                    {
                        Type = "text",
                        Text = $"{companyName} is pleased to deliver your Tax Invoice with document ID: {documentNo}.\n\nYou can download the document file below.",
                        Wrap = true,
                        Size = "xs",
                        Color = "#525260"
                    },
                    new()
                    {
                        Type = "text",
                        Text = message,
                        Wrap = true,
                        Size = "xs",
                        Color = "#116DFC"
                    }
                ]
            };

            var footer = new LineMessageFooterModel()
            {
                Type = "box",
                Layout = "vertical",
                Contents =
                [
                    new()
                    {
                        // A uri action opens documentUri when tapped.
                        Type =  "button",
                        Action = new()
                        {
                            Type = "uri",
                            Label = "Download",
                            Uri = documentUri
                        },
                        Color = "#21CE9B",
                        Style = "primary",
                    }
                ],
            };

            return new()
            {
                To = lineUserId,
                Messages =
                [
                    new()
                    {
                        // AltText is what LINE shows where the Flex layout cannot be displayed,
                        // such as in chat-list notifications.
                        Type = "flex",
                        AltText = "Your tax invoice is ready. You can download it now.",
                        Contents = new LineMessageContentModel()
                        {
                            Type = "bubble",
                            Body = body,
                            Footer = footer,
                        },
                    },
                ],
            };
        }

        /// <summary>
        /// Builds a short download link for a stored document, or returns null when the document id
        /// is zero or the hash key or subdomain is empty.
        /// </summary>
        private async Task<Uri> GetDownloadUri(DateTime dateCreated, string subDomain, long docId, string companyCode, string? hashKey)
        {
            if (docId == 0 || string.IsNullOrEmpty(hashKey) || string.IsNullOrEmpty(subDomain))
            {
                return null!;
            }

            // The key is the company code, then the date as yyMMdd, then the document id,
            // encrypted with the company's hash key. For example, yyyyMMdd text 20240315 loses its
            // first two characters to give 240315, so company code C01 with id 123 encrypts
            // C01240315123.
            string secureKey = CryptographyExtensions.EncryptString($"{companyCode}{dateCreated.ToString("yyyyMMdd", TKSLibrary.CultureInfoHelper.CultureInfoEN)[2..]}{docId}", hashKey);
            // Passed as the alias to the shortener; for subdomain sd and id 123 it is sd-123.
            string alias = $"{subDomain}-{docId}";

            string downloadUrl = AppSettings.CreateValdaRiaDocOneEndpoint(subDomain, secureKey);

            // The returned link is the shortened URL, not the endpoint built above; new Uri throws
            // if the shortener returns text that is not an absolute URI.
            return new Uri(await shortenUrlService.GenerateShortenUrl(downloadUrl, alias));
        }
    }
}
