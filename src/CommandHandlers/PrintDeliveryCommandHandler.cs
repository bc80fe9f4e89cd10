/*
 * Places the print CSV of one task detail into a dated print folder when a
 * ProcessTaskPrintDeliveryCommand is handled. Handle validates the command and loads the task
 * detail, its product and its company. It then derives the working CSV path and the print folder
 * from the base path, the current date and the company's feature flags. With SendAllToPrint the
 * CSV is expected to be in the print folder already and is only checked; otherwise it is copied
 * there from the working folder. Missing records raise stored error events, while missing files
 * are only logged, and both cases return false.
 */
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Interfaces;
using Exceptionless;
using valdaRia.Domain.Core.Enums;
using valdaRia.Domain.Core.Events;
using valdaRia.Domain.Core.Notifications;
using valdaRia.Domain.Core.Models;
using valdaRia.Delivery.Domain.Commands.Prints;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using TKSLibrary;
using ZonedDateTime;

namespace valdaRia.Delivery.Domain.CommandHandlers
{
    public class PrintDeliveryCommandHandler : DeliveryCommandHandler
        , IRequestHandler<ProcessTaskPrintDeliveryCommand, bool>
    {
        private readonly IJobTaskDetailRepository jobTaskDetailRepository;
        private readonly IProductRepository productRepository;
        private readonly ICompanyRepository companyRepository;
        private readonly IJobTaskRepository jobTaskRepository;
        private readonly IFileService fileService;
        private readonly ILogger<PrintDeliveryCommandHandler> _logger;
        /// <summary>
        /// yyyyMMdd names the working day folder, and yyyy.MM.dd names the print day folder and the
        /// DateCycle subfolder.
        /// </summary>
        private const string DefaultDateFormat = "yyyyMMdd";
        private const string DottedDateFormat = "yyyy.MM.dd";

        public PrintDeliveryCommandHandler(
            IUnitOfWork uow,
            IMediatorHandler bus,
            IDomainNotificationHandler notifications,
            IJobTaskDetailRepository jobTaskDetailRepository,
            IProductRepository productRepository,
            ICompanyRepository companyRepository,
            IJobTaskRepository jobTaskRepository,
            IFileService fileService,
            ILogger<PrintDeliveryCommandHandler> logger
            ) : base(uow, bus, notifications)
        {
            this.jobTaskDetailRepository = jobTaskDetailRepository;
            this.productRepository = productRepository;
            this.companyRepository = companyRepository;
            this.jobTaskRepository = jobTaskRepository;
            this.fileService = fileService;
            _logger = logger;
        }

        public async Task<bool> Handle(ProcessTaskPrintDeliveryCommand request, CancellationToken cancellationToken)
        {
            if (!request.IsValid())
            {
                NotifyValidationErrors(request);
                return false;
            }

            var jobTaskDetail = await jobTaskDetailRepository.GetByKey(request.ETaxNo, request.DocumentNo);

            if (jobTaskDetail == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypePrint, EventTypes.ERROR, "No task detail to send", request.ETaxNo));
                return false;
            }

            //Get product from jobtaskdetail
            var product = await productRepository.GetCompanyProductByKey(jobTaskDetail.CompanyCode, jobTaskDetail.ProductCode, jobTaskDetail.TemplateNo);
            if (product == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypePrint, EventTypes.ERROR, "No product", request.ETaxNo));
                return false;
            }

            //Get company from jobtaskdetail
            var company = await companyRepository.GetByCompanyCode(jobTaskDetail.CompanyCode);
            if (company == null)
            {
                await Bus.RaiseEvent(new StoredEvent(Constants.EventMessageTypePrint, EventTypes.ERROR, "No company", request.ETaxNo));
                return false;
            }

            // One snapshot of the time feeds both date strings, so the working and print folders
            // always name the same day. The English culture keeps the digits and calendar
            // independent of the server's culture.
            var currentTime = ZonedDateTimeHelper.Now;
            var currentDateStr = currentTime.ToString(DefaultDateFormat, CultureInfoHelper.CultureInfoEN);
            var currentDateDotted = currentTime.ToString(DottedDateFormat, CultureInfoHelper.CultureInfoEN);

            var basePath = product?.BasePath ?? company.BasePath;
            // If SendAllToPrint is enabled, use filename format: TemplateNo_PrintNo_DocumentNo.csv
            bool isSendAllToPrint = company.EnabledFeatures.HasFlag(EnabledFeatures.SendAllToPrint);
            // For TemplateNo "T1", PrintNo "P2" and DocumentNo "D3", this gives "T1_P2_D3.csv"
            // with SendAllToPrint and "T1_P2.csv" without it. Without the flag, documents that
            // share a template and print number map to the same file name.
            var csvFileName = isSendAllToPrint
                ? $"{jobTaskDetail.TemplateNo}_{request.PrintNo}_{request.DocumentNo}.csv"
                : $"{jobTaskDetail.TemplateNo}_{request.PrintNo}.csv";
            var pathWorkingCSV = Path.Combine(
                basePath,
                "working",
                currentDateStr,
                "CSV",
                csvFileName);
            // This starts as basePath/print/csv/<yyyy.MM.dd>; at most one subfolder is appended
            // below it before the file name is added.
            var printCsvDir = Path.Combine(
                basePath,
                "print",
                "csv",
                currentDateDotted);

            // SolraBexUpStream wins over DateCycle, and the subfolder is named after the job's data
            // file without its extension, for example "batch01.txt" gives "batch01".
            if (company.EnabledFeatures.HasFlag(EnabledFeatures.SolraBexUpStream))
            {
                var jobTask = await jobTaskRepository.GetByIdAsync(request.ETaxNo);
                // jobTask is not null-checked, so a missing job task throws here rather than
                // returning false.
                printCsvDir = Path.Combine(printCsvDir, Path.GetFileNameWithoutExtension(jobTask.DataFileName));

            }
            else if (request.DateCycle != null)
            {
                // Here the subfolder is the cycle date in dotted form, giving
                // print/csv/<today>/<cycle date>. When neither SolraBexUpStream nor DateCycle
                // applies, the file goes directly into the day folder.
                printCsvDir = Path.Combine(printCsvDir, request.DateCycle.Value.ToString(DottedDateFormat, CultureInfoHelper.CultureInfoEN));
            }

            // The folder is created in both branches, including the SendAllToPrint branch, which
            // only checks for an existing file.
            if (!await fileService.ExistsAsync(printCsvDir))
            {
                await fileService.CreateDirectoryAsync(printCsvDir);
            }

            var pathPrintCSV = Path.Combine(
                printCsvDir,
                csvFileName);

            // If SendAllToPrint is enabled, the CSV file was already created directly in print directory
            if (isSendAllToPrint)
            {
                // Check if file already exists (created during PDF generation)
                if (await fileService.ExistsAsync(pathPrintCSV))
                {
                    // This branch never writes the CSV itself; it succeeds only when the file is
                    // already present.
                    _logger.LogInformation("[PrintDeliveryCommandHandler] CSV file already exists in print directory: {Path}. Skipping copy.", pathPrintCSV);
                    return true;
                }
                else
                {
                    // A missing file here is logged as a warning and returns false without raising
                    // a stored event.
                    _logger.LogWarning("[PrintDeliveryCommandHandler] CSV file not found in print directory: {Path}. File should have been created during PDF generation.", pathPrintCSV);
                    return false;
                }
            }
            else
            {
                // The source is checked first, so a missing working CSV logs a warning and returns
                // false before the copy is attempted.
                if (!await fileService.ExistsAsync(pathWorkingCSV))
                {
                    _logger.LogWarning("[PrintDeliveryCommandHandler] CSV file not found in working directory: {Path}", pathWorkingCSV);
                    return false;
                }

                await fileService.CopyAsync(
                    pathWorkingCSV,
                    pathPrintCSV,
                    true,
                    false);

                // The result is checked again at the destination rather than taken from the copy
                // call.
                return await fileService.ExistsAsync(pathPrintCSV);
            }
        }
    }
}
