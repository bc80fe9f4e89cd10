/*
 * Runs the resend flow end to end. Each test seeds one company, one job task E1 with two detail
 * documents, and resend request 7. It then either publishes a resend integration event on the bus
 * or sends the resend command straight through the mediator. The email case reads the service's
 * outgoing bus message from a queue of its own, and the SMS case reads the files the local gateway
 * app writes per request. The theory pins down where the eDoc document number comes from when the
 * request has no RefNo.
 */
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using RabbitMQ.Client;
using valdaRia.Core.Domain.Models.Enums;
using valdaRia.Delivery.Domain.Commands.Delivery;
using valdaRia.Delivery.Domain.Events;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Models;
using Xunit;

namespace valdaRia.Delivery.Tests;

public class ResendJobTests
{
    /// <summary>
    /// Company C01 with an email and an SMS template, resend request 7 and task E1 with documents
    /// D1 and D2 (template numbers and RefDocumentNo as given), whose PDFs are their DocOne files.
    /// </summary>
    private static async Task<ServiceHost> Host(string refNo, string custom, (string TemplateNo, string Ref)[] documents)
    {
        // The host is started before seeding, so the bus subscriptions already listen when a test
        // publishes; Seed creates the schema itself if it is missing.
        var host = await new ServiceHost(withGateways: true).StartAsync();
        host.Seed(new Company { CompanyCode = "C01", CompanyName = "Acme", HashKey = "hash-key", SubDomain = "acme" },
            new Product { CompanyCode = "C01", ProductCode = "P01", TemplateNo = "T1", ProductName = "Invoice", EmailTemplateId = 1, SmstemplateId = 2, SmsSenderId = 1 },
            new Template { TemplateId = 1, CustomerCode = "C01", TemplateContent = "mail" },
            new Template { TemplateId = 2, CustomerCode = "C01", TemplateContent = "@DocumentNo" },
            new SmsSender { SenderId = 1, CustomerCode = "C01", SenderName = "ACME" },
            new JobTask { EtaxNo = "E1", CompanyCode = "C01", ProductCode = "P01", TemplateNo = "T1", DateCreated = DateTime.Today },
            new ResendRequest { Id = 7, CompanyCode = "C01", RefNo = refNo, Custom = custom, DeliveryInfo = "buyer@mail.example", Password = "pw" });
        // Tuple i becomes detail D{i+1}, file D{i+1}.pdf and DocOneFile id i+1, so the second
        // tuple maps to D2, D2.pdf and id 2. Only TemplateNo and RefDocumentNo differ between
        // details.
        for (var i = 0; i < documents.Length; i++)
        {
            var pdf = Path.Combine(host.Root, $"D{i + 1}.pdf");
            // A one-page PDF saved without a password, so a later password demand on its copy
            // shows the service encrypted it.
            using (var document = new PdfDocument())
            {
                document.AddPage();
                document.Save(pdf);
            }
            host.Seed(new DocOneFile { DocId = i + 1, CustomerCode = "C01", FileName = Path.GetFileName(pdf), AbsolutePath = host.Root, AccountName = "Buyer", DateCycle = DateTime.Today, DateCreated = DateTime.Today },
                new JobTaskDetail
                {
                    EtaxNo = "E1", DocumentNo = $"D{i + 1}", CompanyCode = "C01", ProductCode = "P01", TemplateNo = documents[i].TemplateNo, RefDocumentNo = documents[i].Ref,
                    SellerTaxNo = "0105500000001", BuyerNo = "B1", BuyerName = "Buyer", SmstelNo = "0812345678", Pdfpath = pdf, PdfDocOneFileId = i + 1,
                    DateDocument = DateTime.Today, DateCreated = DateTime.Today
                });
        }
        return host;
    }

    /// <summary>
    /// Both the event and the theory's command list details D1 and D2 of task E1; deliveryInfo only
    /// feeds the event's DeliveryInfo.
    /// </summary>
    private static ResendRequestIntegrationEvent Request(DeliveryMethod method, string deliveryInfo) => new()
    {
        ResendRequestId = 7, DeliveryMethod = method, DeliveryInfo = deliveryInfo,
        JobTaskDetails = [new() { EtaxNo = "E1", DocumentNo = "D1" }, new() { EtaxNo = "E1", DocumentNo = "D2" }]
    };

    [Fact]
    public async Task Email_resend_queues_one_eDoc_detail_with_both_documents_encrypted_and_completes_the_request()
    {
        await using var host = await Host("REF-7", null, [("T1", "R1"), ("T1", "R2")]);
        // A server-named queue on a local RabbitMQ broker, bound to this host's exchange with the
        // event type name as routing key, catches the copy notice the service publishes, next to
        // the service's own subscriptions.
        using var connection = await new ConnectionFactory { HostName = "localhost" }.CreateConnectionAsync();
        using var channel = await connection.CreateChannelAsync();
        var queue = (await channel.QueueDeclareAsync()).QueueName;
        await channel.QueueBindAsync(queue, "valdaria_test_" + Path.GetFileName(host.Root), nameof(FileForEDocCopiedIntegrationEvent));

        await host.PublishAsync(Request(DeliveryMethod.Email, "buyer@mail.example"));

        // Single throws while no eDoc detail exists yet; WaitUntil treats that as not yet until
        // the row appears and reaches ReadyToSend.
        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.EDocTaskDetails.Single().StatusId) == StatusConstants.EDocTask.ReadyToSend));
        var detail = host.Query(db => db.EDocTaskDetails.Single());
        // Both documents are merged into one eDoc detail: its account number is the resend request
        // id 7, and its document number is the request's RefNo.
        Assert.Equal(("7", "REF-7", "buyer@mail.example"), (detail.AccountNo, detail.DocumentNo, detail.EmailAddress1));
        Assert.Equal("D1.pdf", detail.FileName);
        // The first document becomes the detail's file and the second an Attachment option, yet
        // each still gets its own email delivery report.
        Assert.Equal("D2.pdf", host.Query(db => db.EDocTaskDetailOptions.Single(o => o.DataType == "Attachment").Value));
        Assert.Equal(["D1", "D2"], host.Query(db => db.EmailDeliveryReports.Where(r => r.ResendRequestId == 7).Select(r => r.DocumentNo).Order().ToArray()));
        Assert.NotNull(host.Query(db => db.ResendRequests.Single().DateCompleted));
        // With autoAck true the message is removed as it is read; the first one names task E1 and
        // document D1.
        var copied = JObject.Parse(System.Text.Encoding.UTF8.GetString((await channel.BasicGetAsync(queue, true)).Body.Span));
        Assert.Equal(("E1", "D1"), ((string)copied["ETaxNo"], (string)copied["EDocDocumentNo"]));
        foreach (var file in new[] { "D1.pdf", "D2.pdf" })
        {
            var copy = Path.Combine(host.Root, "edoc", detail.JobOrderNo, file);
            // Each copy under the eDoc root's job-order folder refuses to open without a password
            // and opens with the resend request's Password.
            Assert.Throws<PdfReaderException>(() => PdfReader.Open(copy, PdfDocumentOpenMode.Import).Dispose());
            PdfReader.Open(copy, "pw", PdfDocumentOpenMode.Import).Dispose();
        }
    }

    [Fact]
    public async Task Sms_resend_sends_one_scheduled_sms_per_ref_document_group_to_the_requested_number()
    {
        // Both details share RefDocumentNo R1, so grouping by it yields exactly one SMS.
        await using var host = await Host("REF-7", null, [("T1", "R1"), ("T1", "R1")]);

        await host.PublishAsync(Request(DeliveryMethod.Sms, "0899999999"));

        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.ResendRequests.Single().DateCompleted) != null));
        // Each file under gateways/sms is one request the SMS gateway took. The phone is the
        // requested number, not the detail's SmstelNo, and template @DocumentNo is filled with the
        // resend id 7.
        var sent = Directory.GetFiles(Path.Combine(host.Root, "gateways", "sms")).Select(f => JsonDocument.Parse(File.ReadAllText(f)).RootElement).ToArray();
        Assert.Equal("0899999999", Assert.Single(sent).GetProperty("Phone").GetString());
        Assert.Equal("7", sent[0].GetProperty("Message").GetString());
    }

    [Theory]
    [InlineData("0001", "0001", null, false)]
    [InlineData("0001", "T1", "{\"Month\":\"05\",\"Year\":\"2024\"}", true)]
    [InlineData("T1", "T1", null, false)] // no document number for the eDoc detail, so it is not added
    public async Task Resend_takes_the_first_document_not_of_template_0001_and_falls_back_to_the_first_custom_value(string first, string second, string custom, bool completed)
    {
        // RefNo is null here, so the eDoc document number must come from Custom; in the second
        // case that is its first value, Month "05".
        await using var host = await Host(null, custom, [(first, "R1"), (second, "R2")]);
        using var scope = host.Provider.CreateScope();
        // Sent through the mediator in its own scope, without the bus, so the result and the
        // database can be checked as soon as the call returns.
        var command = new ProcessDeliveryResendRequestCommand { ResendRequestId = 7, DeliveryMethod = DeliveryMethod.Email, DeliveryInfo = "buyer@mail.example", Documents = Request(DeliveryMethod.Email, null).JobTaskDetails };

        // The returned bool matches whether the request completed: false in the first and third
        // cases, where no eDoc detail is written and DateCompleted stays null.
        Assert.Equal(completed, await scope.ServiceProvider.GetRequiredService<IMediatorHandler>().SendCommand(command));

        Assert.Equal(completed, host.Query(db => db.ResendRequests.Single().DateCompleted) != null);
        Assert.Equal(completed ? ["05"] : [], host.Query(db => db.EDocTaskDetails.Select(d => d.DocumentNo).ToArray()));
    }
}
