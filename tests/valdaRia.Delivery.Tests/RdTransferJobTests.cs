/*
 * Tests the transfer of e-tax document XML to an RD gateway stub, whose uploads are read back as
 * JSON files under gateways/rd. SeedAsync adds two document type mappings: 380 to T02 with an
 * EbXml symbol, and 999 to X01 without one. It also adds an accepted, active trader registration
 * with profile P0001 for the seller's first 13 characters, job task E1, and the test's own rows.
 * Detail builds a pending job task detail and writes its XML file unless told not to. Event tests
 * start the host and poll until uploads appear and details reach Transferring. Command tests await
 * a result, then check notifications.
 */
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using RabbitMQ.Client;
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Delivery.Domain.Commands.EbXmls;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Models.DocSign;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Models;
using valdaRia.Domain.Core.Notifications;
using Xunit;

namespace valdaRia.Delivery.Tests;

public class RdTransferJobTests
{
    /// <summary>
    /// Eighteen characters; only Seller[..13] is registered as a trader, and the upload's taxId is
    /// expected to equal it.
    /// </summary>
    private const string Seller = "010555123456700000";
    /// <summary>
    /// Kept as int to compare with the detail's RdstatusId column.
    /// </summary>
    private const int Transferring = (int)TransferRdStatus.Transferring;

    /// <summary>
    /// Returns the host so a started host can be awaited in one line. The fixed rows come first,
    /// then the caller's rows.
    /// </summary>
    private static async Task<ServiceHost> SeedAsync(ServiceHost host, bool start, params object[] rows)
    {
        host.Seed([
            new Document { DocumentType = "380", DocumentCode = "T02", EbXmlSymbol = "T02" },
            new Document { DocumentType = "999", DocumentCode = "X01" },
            new TraderRegistration { TaxId = Seller[..13], ProfileCode = "P0001", IsAccepted = true, IsActive = true },
            new JobTask { EtaxNo = "E1", CompanyCode = "C01", DateCreated = new DateTime(2024, 1, 15) },
            .. rows]);
        return start ? await host.StartAsync() : host;
    }

    /// <summary>
    /// The XML folder is always created, even when withXml is false, so regeneration has a place to
    /// write the file. DateCreated 2024-01-15 10:00 falls inside the January ranges used below.
    /// </summary>
    private static JobTaskDetail Detail(ServiceHost host, string documentNo, bool withXml = true, string conversationId = null, string seller = Seller, string documentType = "380")
    {
        var xml = Path.Combine(host.Root, "xml", documentNo + ".xml");
        Directory.CreateDirectory(Path.GetDirectoryName(xml));
        if (withXml) File.WriteAllText(xml, $"<Document><DocumentNo>{documentNo}</DocumentNo></Document>");
        return new JobTaskDetail
        {
            EtaxNo = "E1", DocumentNo = documentNo, CompanyCode = "C01", ProductCode = "P1", TemplateNo = "T1",
            DocumentType = documentType, SellerTaxNo = seller, ConversationId = conversationId, StatusId = (int)DocumentStatuses.MappingTemplateSuccessfully, Xmlpath = xml,
            DateDocument = new DateTime(2024, 1, 15), DateCreated = new DateTime(2024, 1, 15, 10, 0, 0)
        };
    }

    /// <summary>
    /// Each gateway call is one JSON file of string fields such as type, taxId, conversationId,
    /// documentNo and fileName.
    /// </summary>
    private static List<Dictionary<string, string>> Uploads(ServiceHost host) =>
        Directory.GetFiles(Path.Combine(host.Root, "gateways", "rd"), "*.json")
            .Select(f => JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f))).ToList();

    private static bool AllTransferring(ServiceHost host, int count) =>
        host.Query(db => db.JobTaskDetails.Count(d => d.RdstatusId == Transferring)) == count;

    [Fact]
    public async Task Task_transfer_uploads_every_pending_detail_with_a_timeline_row()
    {
        await using var host = new ServiceHost(withGateways: true);
        await SeedAsync(host, true, Detail(host, "D1"), Detail(host, "D2"), Detail(host, "D3"));

        await host.PublishAsync(new ProcessTaskTransferRdIntegrationEvent("E1"));

        // Waits for both the three uploads and a TransferToRdGateway history row for each.
        Assert.True(await ServiceHost.WaitUntil(() => Uploads(host).Count == 3
            && host.Query(db => db.JobTaskDetailHistories.Count(h => h.HistoryType == EventHistoryType.TransferToRdGateway)) == 3));
        Assert.All(Uploads(host), u =>
        {
            // Type T02 comes from the 380 document's EbXmlSymbol. The conversation id starts with
            // the registration's profile code.
            Assert.Equal(("T02", Seller[..13]), (u["type"], u["taxId"]));
            Assert.StartsWith("P0001", u["conversationId"]);
        });
        // Sorted, since the order of the gateway's files is not the order of the details.
        Assert.Equal(["D1", "D2", "D3"], Uploads(host).Select(u => u["documentNo"]).Order());
        Assert.True(AllTransferring(host, 3));
    }

    [Fact]
    public async Task Scheduled_transfer_takes_the_company_date_range_only()
    {
        await using var host = new ServiceHost(withGateways: true);
        var late = Detail(host, "D2");
        // 2024-02-01 is after the 20240131 end date below, so D2 is out of range.
        late.DateCreated = new DateTime(2024, 2, 1);
        await SeedAsync(host, true, Detail(host, "D1"), late);

        // Arguments are the company, start and end dates as yyyyMMdd, and the product.
        await host.PublishAsync(new ProcessTaskTransferRdScheduleIntegrationEvent("C01", "20240101", "20240131", "P1"));

        Assert.True(await ServiceHost.WaitUntil(() => Uploads(host).Count == 1 && AllTransferring(host, 1)));
        Assert.Equal("D1", Uploads(host).Single()["documentNo"]);
        // D2 is never touched, so its status stays null.
        Assert.Null(host.Query(db => db.JobTaskDetails.Find("E1", "D2").RdstatusId));
    }

    [Fact]
    public async Task Custom_range_transfer_uploads_to_the_seller_cpa_gateway()
    {
        // The default gateway endpoint is moved away from the stub, so a recorded upload shows the
        // seller's CpaSetting endpoint was used.
        await using var host = new ServiceHost(new() { ["AppSettings:RdGatewayEndpoint"] = "http://127.0.0.1:9/rd/upload" }, withGateways: true);
        await SeedAsync(host, true, new CpaSetting { SellerTaxNo = Seller, GatewayEndpoint = host.GatewayUrl + "/rd/upload" }, Detail(host, "D1"));

        await host.PublishAsync(new ProcessTaskTransferRdCustomEvent("C01", new DateTime(2024, 1, 1), new DateTime(2024, 1, 31)));

        Assert.True(await ServiceHost.WaitUntil(() => Uploads(host).Count == 1 && AllTransferring(host, 1)));
    }

    [Fact]
    public async Task Upload_posts_the_xml_and_keeps_its_conversation_id()
    {
        await using var host = new ServiceHost(withGateways: true);
        await SeedAsync(host, true, Detail(host, "D1"));

        await host.PublishAsync(new UploadEbXmlIntegrationEvent("E1", "D1"));

        Assert.True(await ServiceHost.WaitUntil(() => AllTransferring(host, 1)));
        var upload = Uploads(host).Single();
        Assert.Equal(("D1", "D1.xml"), (upload["documentNo"], upload["fileName"]));
        // The conversation id that was sent is stored on the detail.
        Assert.Equal(upload["conversationId"], host.Query(db => db.JobTaskDetails.Single().ConversationId));

        using var scope = host.Provider.CreateScope();
        // A second upload of the same detail still succeeds and posts again.
        Assert.True(await scope.ServiceProvider.GetRequiredService<IMediatorHandler>().SendCommand(new UploadEbXmlCommand("E1", "D1")));
        Assert.Equal(2, Uploads(host).Count);
        Assert.Equal(EventHistoryType.TransferToRdGateway, host.Query(db => db.JobTaskDetailHistories.Single().HistoryType)); // a repeated upload adds none
    }

    [Fact]
    public async Task Missing_xml_is_regenerated_and_counted()
    {
        await using var host = new ServiceHost(withGateways: true);
        // No XML file exists for D1, so the upload cannot read it.
        var detail = Detail(host, "D1", withXml: false);
        await SeedAsync(host, true, detail);

        await host.PublishAsync(new UploadEbXmlIntegrationEvent("E1", "D1"));

        // Regeneration writes the file, counts one attempt, sets status ReGenerateXml and uploads
        // nothing.
        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.JobTaskDetails.Single().RegenerateCount) == 1));
        Assert.True(File.Exists(detail.Xmlpath));
        Assert.Equal((int)TransferRdStatus.ReGenerateXml, host.Query(db => db.JobTaskDetails.Single().RdstatusId));
        Assert.Empty(Uploads(host));
    }

    [Fact]
    public async Task Newer_certificate_publishes_the_resign_event_instead_of_uploading()
    {
        await using var host = new ServiceHost(withGateways: true);
        await SeedAsync(host, true, Detail(host, "D1"));
        // The C01 certificate becomes valid on 2024-01-20, after the detail's 2024-01-15 dates.
        host.Seed(new Certificate { CustomerCode = "C01", CertificateLabel = "new", CertificateId = [1], DateValidFrom = new DateTime(2024, 1, 20) });
        // A temporary server-named queue is bound to the exchange named after the host's root
        // folder, with the event's type name as routing key, so a published
        // ResignXmlAndUploadEvent is copied into it.
        using var connection = await new ConnectionFactory { HostName = "localhost" }.CreateConnectionAsync();
        using var channel = await connection.CreateChannelAsync();
        var queue = (await channel.QueueDeclareAsync()).QueueName;
        await channel.QueueBindAsync(queue, "valdaria_test_" + Path.GetFileName(host.Root), nameof(ResignXmlAndUploadEvent));

        await host.PublishAsync(new UploadEbXmlIntegrationEvent("E1", "D1", false));

        // BasicGet with auto-ack returns null until a message arrives. The predicate is
        // synchronous, so the call blocks on its result.
        Assert.True(await ServiceHost.WaitUntil(() => channel.BasicGetAsync(queue, true).GetAwaiter().GetResult() != null));
        Assert.Empty(Uploads(host));
        // The detail keeps a null status, since the upload was handed on instead of made.
        Assert.Null(host.Query(db => db.JobTaskDetails.Single().RdstatusId));
    }

    [Fact]
    public async Task Timeline_event_writes_a_history_row()
    {
        await using var host = await new ServiceHost().StartAsync();

        await host.PublishAsync(new ProcessTaskTimelineHistoryEvent("E1", "D1", "380", "C01", EventHistoryType.TransferToRdGateway, UserHistoryType.System, "{}", "sent"));

        // System-made history rows are expected to have no CreatedBy.
        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.JobTaskDetailHistories.Any(h => h.Description == "sent" && h.Data == "{}" && h.CreatedBy == null))));
    }

    [Theory]
    [InlineData(3, true)]
    [InlineData(2, false)] // the last, empty batch answers false after both were sent
    public async Task Task_transfer_runs_batch_after_batch(int count, bool expected)
    {
        // With BatchSize 2, three details go as a batch of 2 and a batch of 1, and the command
        // returns true. In both cases every detail ends Transferring.
        await using var host = new ServiceHost();
        await SeedAsync(host, false, Enumerable.Range(1, count).Select(i => Detail(host, "D" + i)).ToArray());
        using var scope = host.Provider.CreateScope();

        var sent = await scope.ServiceProvider.GetRequiredService<IMediatorHandler>().SendCommand(new ProcessTaskTransferRdCommand("E1") { BatchSize = 2 });

        Assert.Equal(expected, sent);
        Assert.True(AllTransferring(host, count));
    }

    [Fact]
    public async Task Transfer_skips_details_whose_conversation_id_is_of_another_profile()
    {
        await using var host = new ServiceHost();
        // The test expects D1 (no id) and D2 (profile P0001) to be sent. D3, of another profile,
        // is skipped. D4, with an EMPTY prefix, is sent although its seller has no registration;
        // D5, with the same seller and a P0001 id, is skipped.
        await SeedAsync(host, false, Detail(host, "D1"), Detail(host, "D2", conversationId: "P0001-1"), Detail(host, "D3", conversationId: "Q0002-1"),
            Detail(host, "D4", conversationId: "EMPTY-1", seller: "0999999999999"), Detail(host, "D5", conversationId: "P0001-2", seller: "0999999999999"));
        using var scope = host.Provider.CreateScope();

        // Two a batch, so that a later batch holds only skipped details.
        var transfer = scope.ServiceProvider.GetRequiredService<IMediatorHandler>().SendCommand(new ProcessTaskTransferRdCommand("E1") { BatchSize = 2 });
        // Fails after 30 seconds if the transfer never completes, instead of hanging.
        Assert.Same(transfer, await Task.WhenAny(transfer, Task.Delay(TimeSpan.FromSeconds(30))));
        Assert.True(await transfer);

        // Only the details that were sent reach Transferring.
        Assert.Equal(["D1", "D2", "D4"], host.Query(db => db.JobTaskDetails.Where(d => d.RdstatusId == Transferring).Select(d => d.DocumentNo).OrderBy(d => d).ToList()));
    }

    [Theory]
    [InlineData(Seller, "Q0002-1", "380", "Invalid profile '010555123456700000'")]
    [InlineData("0999999999999", null, "380", "Trader registration not found for '0999999999999'")]
    [InlineData(Seller, null, "999", "Document Type 'X01' not support")]
    public async Task Upload_is_refused(string seller, string conversationId, string documentType, string message)
    {
        await using var host = new ServiceHost();
        // Cases: a conversation id of another profile is refused with the seller's full 18
        // characters in the message. An unregistered seller has no trader registration. Type 999
        // maps to X01, which has no EbXml symbol.
        await SeedAsync(host, false, Detail(host, "D1", conversationId: conversationId, seller: seller, documentType: documentType));
        using var scope = host.Provider.CreateScope();

        // checkCertificate false keeps the certificate check from deciding the outcome.
        Assert.False(await scope.ServiceProvider.GetRequiredService<IMediatorHandler>().SendCommand(new UploadEbXmlCommand("E1", "D1", checkCertificate: false)));

        // Exactly one notification is raised, carrying the refusal reason.
        Assert.Equal(message, scope.ServiceProvider.GetRequiredService<IDomainNotificationHandler>().GetNotifications().Single().Value);
    }
}
