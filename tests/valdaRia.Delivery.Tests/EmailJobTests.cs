/*
 * Integration tests for email delivery. Most tests seed a company, a product, job task E1 and
 * per-document details, each with a real one-page PDF, into a ServiceHost. A test then either
 * publishes an integration event and polls the database until the expected state appears, or sends
 * a command through the mediator in a fresh scope and checks its boolean answer. The cases cover
 * default-template mail, custom-template eDoc rows grouped by buyer or by document, scheduled
 * single-document mail, retry selection, resend marking, eDoc file copying and concurrent quantity
 * updates. The shared Now fixes the date folder and every seeded timestamp, so report ages are
 * counted from one instant.
 */
using Microsoft.Extensions.DependencyInjection;
using PdfSharp.Pdf;
using valdaRia.Core.Domain.Commands;
using valdaRia.Core.Domain.Interfaces;
using valdaRia.Core.Domain.ViewModels;
using valdaRia.Delivery.Domain.Commands.EDocs;
using valdaRia.Delivery.Domain.Commands.Emails;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Enums;
using valdaRia.Domain.Core.Models;
using valdaRia.Domain.Core.Notifications;
using Xunit;
using ZonedDateTime;

namespace valdaRia.Delivery.Tests;

public class EmailJobTests
{
    /// <summary>
    /// This is read once when the class is loaded, so the yyyyMMdd folder, the DateCreated stamps
    /// and the DateSent offsets in every test agree even when a run crosses midnight.
    /// </summary>
    private static readonly DateTime Now = ZonedDateTimeHelper.Now;

    /// <summary>
    /// Company C1, its product (custom template 7 when given), job task E1 and one detail per
    /// (document, buyer, address), each with its PDF under StorageRoot/c1/yyyyMMdd/PDF.
    /// </summary>
    private static void SeedTask(ServiceHost host, int? templateId, CustomDeliverySettings settings, params (string Doc, string Buyer, string Email)[] docs)
    {
        // The date segment comes from the same Now as the seeded DateCreated values, so the folder
        // and the rows agree; c1 matches the company's BasePath seeded just below.
        var pdfFolder = Path.Combine(host.Root, "storage", "c1", Now.ToString("yyyyMMdd"), "PDF");
        host.Seed(new Company { CompanyCode = "C1", BasePath = "c1" },
            new Product { CompanyCode = "C1", ProductCode = "P1", TemplateNo = "T1", ProductName = "Invoice", EmailTemplateId = templateId, CustomDeliverySetting = settings },
            new JobTask { EtaxNo = "E1", CompanyCode = "C1", ProductCode = "P1", TemplateNo = "T1", CountFile = docs.Length, DateCreated = Now },
            new TraderRegistration { TaxId = "0105500000001", ProfileCode = "PC1", IsAccepted = true, IsActive = true });
        // Only the default-template case seeds a CompanyProfile for C1; the custom-template runs
        // go without one.
        if (templateId == null)
        {
            host.Seed(new CompanyProfile { CompanyCode = "C1" });
        }
        // docs may be empty, as in the concurrency test; the task is then seeded with CountFile 0
        // and no details.
        foreach (var (doc, buyer, email) in docs)
        {
            var pdfpath = Path.Combine(pdfFolder, doc + ".pdf");
            // Each detail's Pdfpath points at a real file, so delivery can open it; deleting one,
            // as the retry test does, makes that document fail.
            WritePdf(pdfpath);
            // Every detail starts with EmailStatus FAIL; the SendAllEmail and resend tests rely on
            // this to find a failed email without further setup.
            host.Seed(new JobTaskDetail
            {
                EtaxNo = "E1", DocumentNo = doc, CompanyCode = "C1", DocumentType = "T01", SellerTaxNo = "0105500000001", BuyerNo = buyer,
                BuyerName = "Buyer " + buyer, EmailAddress1 = email, Pdfpath = pdfpath, DateCreated = Now, EmailStatus = "FAIL"
            });
        }
    }

    /// <summary>
    /// The parent folder is created first so Save has somewhere to write; one blank page is enough
    /// for the mailer and the encrypter to open the file.
    /// </summary>
    private static void WritePdf(string path)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        using var pdf = new PdfDocument();
        pdf.AddPage();
        pdf.Save(path);
    }

    /// <summary>
    /// daysAgo moves DateSent back from Now. For example, 31 places a report just outside the
    /// 30-day window that the retry test queries, while 1 places it inside.
    /// </summary>
    private static EmailDeliveryReport Report(string doc, string email, string status, int daysAgo) =>
        new() { EtaxNo = "E1", DocumentNo = doc, Email = email, Status = status, DateSent = Now.AddDays(-daysAgo) };

    private static IMediatorHandler Bus(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IMediatorHandler>();

    /// <summary>
    /// CreateDirectory returns the existing folder or makes an empty one, so a run that sent
    /// nothing yields an empty array instead of throwing.
    /// </summary>
    private static string[] Mails(ServiceHost host) =>
        Directory.CreateDirectory(Path.Combine(host.Root, "mail")).GetFiles("*.eml").Select(f => File.ReadAllText(f.FullName)).ToArray();

    [Fact]
    public async Task Task_email_with_the_default_template_mails_each_document_and_reports()
    {
        await using var host = await new ServiceHost().StartAsync();
        SeedTask(host, null, CustomDeliverySettings.None, ("D1", "B1", "a@b.example"), ("D2", "B2", "B@B.example"));

        await host.PublishAsync(new ProcessTaskEmailDeliveryIntegrationEvent("E1"));

        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.EDocTasks.Single().TotalEmailQty) == 2));
        Assert.Equal(2, Mails(host).Length);
        Assert.Contains(Mails(host), m => m.Contains("To: b@b.example") && m.Contains("D2.pdf"));
        Assert.Equal(["SUCCESS", "SUCCESS"], host.Query(db => db.EmailDeliveryReports.Select(r => r.Status).ToList()));
    }

    /// <summary>
    /// The same failure runs three ways: default template, custom template 7, and template 7
    /// grouped by invoice number. D1 has a null first address and an invalid second one, while D2
    /// is valid. Each run must answer false, yet TotalQty counts only the one document that was
    /// sent.
    /// </summary>
    [Theory]
    [InlineData(null, CustomDeliverySettings.None)]
    [InlineData(7, CustomDeliverySettings.None)]
    [InlineData(7, CustomDeliverySettings.EmailGroupByInvoiceNo)]
    public async Task Task_email_counts_only_the_documents_sent_and_answers_false_when_one_fails(int? templateId, CustomDeliverySettings settings)
    {
        await using var host = await new ServiceHost().StartAsync();
        SeedTask(host, templateId, settings, ("D1", "B1", null), ("D2", "B2", "b@b.example"));
        host.Query(db =>
        {
            // Find takes the composite key (EtaxNo, DocumentNo); D1's second address is not a
            // valid address, while its first stays null.
            db.JobTaskDetails.Find("E1", "D1").EmailAddress2 = "not-an-address";
            return db.SaveChanges();
        });
        using var scope = host.Provider.CreateScope();

        // The command goes straight to the mediator rather than being published, so the handler's
        // boolean result can be asserted.
        Assert.False(await Bus(scope).SendCommand(new ProcessTaskEmailDeliveryCommand("E1")));

        Assert.Equal(1, host.Query(db => db.EDocTasks.Single().TotalQty));
    }

    /// <summary>
    /// Three documents, two of them for buyer B1 at one address. Grouping by invoice number yields
    /// one ready eDoc row per buyer (2); without grouping there is one row per document (3).
    /// TotalQty and the delivery reports count all three documents either way.
    /// </summary>
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Task_email_with_a_custom_template_queues_eDoc_rows_and_copies(bool groupByInvoiceNo)
    {
        await using var host = await new ServiceHost().StartAsync();
        SeedTask(host, 7, groupByInvoiceNo ? CustomDeliverySettings.EmailGroupByInvoiceNo : CustomDeliverySettings.None,
            ("D1", "B1", "a@b.example"), ("D2", "B1", "a@b.example"), ("D3", "B2", "c@b.example"));
        host.Query(db =>
        {
            // A preset ConversationId on D1 must be kept, while D2 and D3 get generated ids
            // beginning with the trader's profile code PC1.
            db.JobTaskDetails.Find("E1", "D1").ConversationId = "KEEP1";
            return db.SaveChanges();
        });

        await host.PublishAsync(new ProcessTaskEmailDeliveryIntegrationEvent("E1"));

        var rows = groupByInvoiceNo ? 2 : 3;
        // The task is polled until both the ready-row count and a TotalQty of 3 hold, because
        // files are copied and rows updated after the event returns.
        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.EDocTaskDetails.Count(d => d.StatusId == StatusConstants.EDocTask.ReadyToSend) == rows && db.EDocTasks.Single().TotalQty == 3)));
        Assert.Equal(3, host.Query(db => db.EmailDeliveryReports.Count()));
        var jobOrderNo = host.Query(db => db.JobTasks.Single().JobOrderNo);
        // Copies land in host.Root/edoc/JobOrderNo; ordering the names makes the comparison
        // independent of copy order.
        var files = Directory.GetFiles(Path.Combine(host.Root, "edoc", jobOrderNo)).Select(Path.GetFileName).Order().ToArray();
        var options = host.Query(db => db.EDocTaskDetailOptions.Where(o => o.AccountNo == "B1").OrderBy(o => o.OptionNo).Select(o => o.FieldName + "=" + o.Value).ToList());
        if (groupByInvoiceNo)
        {
            // One eDoc detail per buyer: the first document is the file, the others attachments.
            Assert.Equal(["D1.pdf", "D2.pdf", "D3.pdf"], files);
            // B1's first document supplies the file, renamed after the buyer as B1.pdf, and its
            // second becomes Attachment3, numbered by its option position.
            Assert.Equal(["BuyerNo=B1", "AttachmentFileName=B1.pdf", "Attachment3=D2.pdf"], options);
        }
        else
        {
            // One eDoc detail per document, named by its conversation id: kept when set, else made.
            var ids = host.Query(db => db.JobTaskDetails.OrderBy(d => d.DocumentNo).Select(d => d.ConversationId).ToList());
            Assert.Equal("KEEP1", ids[0]);
            Assert.All(ids.Skip(1), id => Assert.StartsWith("PC1", id));
            // Without grouping, each copied file is named by its document's conversation id, so
            // the sorted ids plus .pdf equal the file list.
            Assert.Equal(ids.Select(id => id + ".pdf").Order(), files);
        }
    }

    /// <summary>
    /// Only D2 is scheduled, so exactly one mail goes to its address, TotalQty becomes 1, and the
    /// detail's DeliveryMethod is set to the Email enum value.
    /// </summary>
    [Fact]
    public async Task Scheduled_email_of_one_document_sets_its_delivery_method_and_mails_it()
    {
        await using var host = await new ServiceHost().StartAsync();
        SeedTask(host, null, CustomDeliverySettings.None, ("D1", "B1", "a@b.example"), ("D2", "B2", "b@b.example"));

        await host.PublishAsync(new ProcessTaskScheduleEmailDeliveryIntegrationEvent("E1", "D2", "th-TH"));

        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.EDocTasks.Single().TotalQty) == 1));
        Assert.Contains("To: b@b.example", Mails(host).Single());
        Assert.Equal((int)DocumentDeliveryMethods.Email, host.Query(db => db.JobTaskDetails.Find("E1", "D2").DeliveryMethod));
    }

    /// <summary>
    /// The host is not started because the command runs in the caller's scope. A document with no
    /// address answers false and leaves exactly one notification, whose value is No Email.
    /// </summary>
    [Fact]
    public async Task A_document_without_any_address_gives_No_Email_and_false()
    {
        await using var host = new ServiceHost();
        SeedTask(host, null, CustomDeliverySettings.None, ("D1", "B1", null));
        using var scope = host.Provider.CreateScope();

        Assert.False(await Bus(scope).SendCommand(new ProcessTaskScheduleEmailDeliveryCommand("E1", "D1", "en-GB")));
        Assert.Equal("No Email", scope.ServiceProvider.GetRequiredService<IDomainNotificationHandler>().GetNotifications().Single().Value);
    }

    /// <summary>
    /// D1's EmailAddress1 holds two comma-separated addresses, and each has a FAIL report from
    /// three days ago. The retry sends exactly two mails and adds no report rows, since the count
    /// stays 2. The 500 ms pause lets any duplicate send arrive before the mails are counted.
    /// </summary>
    [Fact]
    public async Task Retry_mails_a_failed_document_once_to_each_address_in_its_first_round()
    {
        await using var host = await new ServiceHost().StartAsync();
        SeedTask(host, null, CustomDeliverySettings.None, ("D1", "B1", "a@b.example,c@b.example"));
        host.Seed(Report("D1", "a@b.example", "FAIL", 3), Report("D1", "c@b.example", "FAIL", 3));

        await host.PublishAsync(new ProcessTaskRetryEmailDeliveryEvent());

        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.EmailDeliveryReports.All(r => r.Status == "SUCCESS"))));
        await Task.Delay(500);
        Assert.Equal(2, Mails(host).Length);
        Assert.Equal(2, host.Query(db => db.EmailDeliveryReports.Count()));
    }

    /// <summary>
    /// The retry query and the send are called directly, without starting the host. D1 has two FAIL
    /// reports for one address, D2's PDF is deleted, one report is 31 days old and one is already
    /// SUCCESS.
    /// </summary>
    [Fact]
    public async Task Retry_takes_each_failed_document_of_the_last_30_days_sent_before_the_round_once_and_an_attempt_stamps_them()
    {
        await using var host = new ServiceHost();
        SeedTask(host, null, CustomDeliverySettings.None, ("D1", "B1", "a@b.example"), ("D2", "B2", "b@b.example"));
        File.Delete(host.Query(db => db.JobTaskDetails.Find("E1", "D2").Pdfpath));
        host.Seed(Report("D1", "a@b.example", "FAIL", 1), Report("D1", "a@b.example", "FAIL", 1), Report("D2", "b@b.example", "FAIL", 2),
            Report("D1", "old@b.example", "FAIL", 31), Report("D1", "ok@b.example", "SUCCESS", 1));
        using var scope = host.Provider.CreateScope();
        var reports = scope.ServiceProvider.GetRequiredService<IEmailDeliveryReportRepository>();
        var service = scope.ServiceProvider.GetRequiredService<IJobTaskDetailService>();

        // Over the last 30 days up to Now, D1's duplicate reports collapse to one entry and the
        // old and SUCCESS reports drop out. Entries come oldest DateSent first, so D2 (2 days ago)
        // precedes D1 (1 day ago).
        Assert.Equal(["D2", "D1"], (await reports.GetEmailDeliveriesToRetryAsync(100, Now.AddDays(-30), Now)).Select(r => r.DocumentNo));
        Assert.True(await service.SendDocumentToBuyer("E1", "D1", "en-GB"));
        // D2 fails because its PDF was deleted above.
        Assert.False(await service.SendDocumentToBuyer("E1", "D2", "en-GB"));

        // After one attempt each, neither document is selected again for the same window, whether
        // it succeeded or failed. The report count stays at 5, so an attempt adds no rows.
        Assert.Empty(await reports.GetEmailDeliveriesToRetryAsync(100, Now.AddDays(-30), Now));
        // Descending DocumentNo puts D2 first: its detail stays FAIL, while D1's becomes SUCCESS.
        Assert.Equal(["FAIL", "SUCCESS"], host.Query(db => db.JobTaskDetails.OrderByDescending(d => d.DocumentNo).Select(d => d.EmailStatus).ToList()));
        Assert.Equal(5, host.Query(db => db.EmailDeliveryReports.Count()));
    }

    [Fact]
    public async Task SendAllEmail_queues_each_failed_email_of_the_company_again()
    {
        await using var host = await new ServiceHost().StartAsync();
        SeedTask(host, null, CustomDeliverySettings.None, ("D1", "B1", "a@b.example"));
        using var scope = host.Provider.CreateScope();

        // The window of one day on either side of Now covers the seeded DateCreated, so the
        // company's only detail, already FAIL, is queued again.
        Assert.True(await Bus(scope).SendCommand(new SendAllEmailCommand(
            new SendAllJobDetail { CompanyCode = "C1", DateStart = Now.AddDays(-1), DateEnd = Now.AddDays(1) })));

        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.JobTaskDetails.Single().EmailStatus) == "SUCCESS"));
        Assert.Single(Mails(host));
    }

    /// <summary>
    /// Both the FAIL report and its detail move to RESEND. The host is not started, since the
    /// command completes in the caller's scope.
    /// </summary>
    [Fact]
    public async Task UpdateResendEmailStatus_marks_the_report_and_the_detail_RESEND()
    {
        await using var host = new ServiceHost();
        SeedTask(host, null, CustomDeliverySettings.None, ("D1", "B1", "a@b.example"));
        host.Seed(Report("D1", "a@b.example", "FAIL", 0));
        using var scope = host.Provider.CreateScope();

        Assert.True(await Bus(scope).SendCommand(new UpdateResendEmailStatusCommand("E1", "D1")));

        Assert.Equal("RESEND", host.Query(db => db.EmailDeliveryReports.Single().Status));
        Assert.Equal("RESEND", host.Query(db => db.JobTaskDetails.Single().EmailStatus));
    }

    /// <summary>
    /// A minimal eDoc task JO1 with one detail for buyer B1 named CONV1, left at ProcessingEmail,
    /// the status both copy events move on from.
    /// </summary>
    private static void SeedEDocDetail(ServiceHost host) =>
        host.Seed(new EDocTask { JobOrderNo = "JO1", CustomerCode = "C1", ProductCode = "P1", CreatedBy = "t", CreatedByUsername = "t" }, new EDocTaskDetail { JobOrderNo = "JO1", AccountNo = "B1", DocumentNo = "CONV1", AccountName = "Buyer", StatusId = StatusConstants.EDocTask.ProcessingEmail });

    /// <summary>
    /// With encryption on and password pw, the copy written under edoc/JO1 carries an /Encrypt
    /// entry, the PDF key for encrypted documents, and the detail becomes ReadyToSend.
    /// </summary>
    [Fact]
    public async Task CopyFileForEDoc_with_a_password_writes_an_encrypted_copy_and_marks_the_detail_ready()
    {
        await using var host = await new ServiceHost().StartAsync();
        SeedEDocDetail(host);
        var source = Path.Combine(host.Root, "in", "D1.pdf");
        WritePdf(source);

        await host.PublishAsync(new CopyFileForEDocIntegrationEvent("JO1", "B1", "CONV1", "E1", "D1", source, "CONV1.pdf", true, "pw"));

        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.EDocTaskDetails.Single().StatusId) == StatusConstants.EDocTask.ReadyToSend));
        Assert.Contains("/Encrypt", File.ReadAllText(Path.Combine(host.Root, "edoc", "JO1", "CONV1.pdf")));
    }

    [Fact]
    public async Task FileForEDocCopied_marks_the_detail_ready_once_its_files_are_there()
    {
        await using var host = await new ServiceHost().StartAsync();
        SeedEDocDetail(host);
        // The target file is written before the event is published, so the handler only has to
        // find it there.
        WritePdf(Path.Combine(host.Root, "edoc", "JO1", "CONV1.pdf"));

        await host.PublishAsync(new FileForEDocCopiedIntegrationEvent("JO1", "B1", "CONV1", "E1", "D1", "CONV1.pdf"));

        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.EDocTaskDetails.Single().StatusId) == StatusConstants.EDocTask.ReadyToSend));
    }

    /// <summary>
    /// The eDoc commands are driven by hand in one scope, without starting the host, to check each
    /// stored field.
    /// </summary>
    [Fact]
    public async Task EDoc_commands_keep_the_task_its_detail_and_options_the_quantity_and_the_status()
    {
        await using var host = new ServiceHost();
        // The company enables custom options and maps DocTitle to the English document name of
        // type T01, whose {{Custom.Month}} placeholder is filled from the detail's Custom values,
        // giving Invoice 05.
        host.Seed(new Company { CompanyCode = "C1", EnabledFeatures = EnabledFeatures.CustomOption },
            new CompanyCustomOption { CompanyCode = "C1", FieldName = "DocTitle", DataType = "CompanyDocumentMappings", Value = "EN", IsActive = true },
            new CompanyDocumentMapping { CompanyCode = "C1", DocumentType = "T01", DocumentNameEn = "Invoice {{Custom.Month}}" });
        var detail = new EDocTaskDetailViewModel
        {
            AccountNo = "B1", DocumentNo = "CONV1", AccountName = "Buyer", EmailAddress1 = "a@b.example,b@b.example", DocumentType = "T01",
            FileName = "D1.pdf", Attachments = ["D2.pdf", "D3.pdf"], Custom = new HCustom { ["Month"] = "05" }
        };
        using var scope = host.Provider.CreateScope();
        var bus = Bus(scope);

        // The created task is then looked up by the email task type, so AddEDocTaskDetailCommand
        // gets its generated JobOrderNo.
        Assert.True(await bus.SendCommand(new CreateEDocTaskCommand("C1", "P1", "T1", Now.Date, DeliveryType.Email)));
        var jobOrderNo = host.Query(db => db.EDocTasks.Single(t => t.TaskTypeId == DeliveryConstants.TaskTypeEmailId).JobOrderNo);
        Assert.True(await bus.SendCommand(new AddEDocTaskDetailCommand(jobOrderNo, 7, DeliveryType.Email, [detail], "R1", "C1")));
        Assert.True(await bus.SendCommand(new UpdateEDocTaskQtyCommand(jobOrderNo, 2, "Email")));
        Assert.True(await bus.SendCommand(new UpdateEDocTaskDetailStatusCommand(jobOrderNo, "B1", "CONV1", StatusConstants.EDocTask.ReadyToSend)));

        // One quantity update of 2 raises both TotalQty and TotalEmailQty to 2.
        Assert.Equal("2 2", host.Query(db => db.EDocTasks.Select(t => t.TotalQty + " " + t.TotalEmailQty).Single()));
        // Several addresses move to an option; attachments are named by their option number.
        Assert.Equal("134 7  2", host.Query(db => db.EDocTaskDetails.Select(d => d.StatusId + " " + d.TemplateId + " " + d.EmailAddress1 + " " + d.EmailQty).Single()));
        // Options are numbered from 1 in order: the moved address list, the main file named from
        // the R1 argument, the two attachments named Attachment3 and Attachment4 after their
        // option numbers, and then the rendered DocTitle.
        Assert.Equal(["1 EmailAddress=a@b.example,b@b.example", "2 AttachmentFileName=R1.pdf", "3 Attachment3=D2.pdf", "4 Attachment4=D3.pdf", "5 DocTitle=Invoice 05"],
            host.Query(db => db.EDocTaskDetailOptions.OrderBy(o => o.OptionNo).Select(o => o.OptionNo + " " + o.FieldName + "=" + o.Value).ToList()));
    }

    /// <summary>
    /// Eight tasks run in parallel, each in its own scope: each first sends CreateEDocTaskCommand
    /// for the same company, product, template and date, then raises the quantity by 1. Each must
    /// succeed, and the single task must end at 8 8, so creation finds the existing task and no
    /// increment is lost.
    /// </summary>
    [Fact]
    public async Task EDoc_task_quantity_updates_running_at_the_same_time_all_count()
    {
        await using var host = new ServiceHost();
        // No documents are passed; only the company, product and job task are needed for the eDoc
        // task.
        SeedTask(host, null, CustomDeliverySettings.None);
        using (var scope = host.Provider.CreateScope())
        {
            Assert.True(await Bus(scope).SendCommand(new CreateEDocTaskCommand("C1", "P1", "T1", Now.Date, DeliveryType.Email)));
        }
        var jobOrderNo = host.Query(db => db.EDocTasks.Single().JobOrderNo);

        // As the delivery handlers do: the task is looked up in the scope, then its quantity raised.
        var updates = await Task.WhenAll(Enumerable.Range(0, 8).Select(_ => Task.Run(async () =>
        {
            using var scope = host.Provider.CreateScope();
            return await Bus(scope).SendCommand(new CreateEDocTaskCommand("C1", "P1", "T1", Now.Date, DeliveryType.Email))
                && await Bus(scope).SendCommand(new UpdateEDocTaskQtyCommand(jobOrderNo, 1, "Email"));
        })));

        Assert.All(updates, Assert.True);
        Assert.Equal("8 8", host.Query(db => db.EDocTasks.Select(t => t.TotalQty + " " + t.TotalEmailQty).Single()));
    }
}
