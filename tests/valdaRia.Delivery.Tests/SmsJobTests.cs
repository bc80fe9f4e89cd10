/*
 * Exercises SMS delivery against the local gateway app. Each test seeds company C01, an SMS
 * template and sender, document type T02, and task E1 with one or more details and their PDFs. It
 * then either starts the host and publishes bus events or sends commands straight through the
 * mediator. Results are read from the database and from the JSON files the gateway app writes per
 * SMS and per short link; messages are sorted, so send order does not matter. The last two tests
 * fix the template token rules and the short-link key format.
 */
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using valdaRia.Delivery.Domain.Commands.Sms;
using valdaRia.Delivery.Domain.Extensions;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Enums;
using valdaRia.Domain.Core.Models;
using Xunit;

namespace valdaRia.Delivery.Tests;

public class SmsJobTests
{
    /// <summary>
    /// Separate document and creation dates show which field each token uses: trade dates come from
    /// DateDocument, while cycle dates and the short-link key come from DateCreated.
    /// </summary>
    private static readonly DateTime DateDocument = new(2024, 3, 5), DateCreated = new(2024, 3, 9);

    /// <summary>
    /// The service with its gateway stand-in; company C01 (sub-domain "acme"), an SMS template and
    /// sender, and task E1 with details D1.. whose PDFs lie in the host's root.
    /// </summary>
    private static async Task<ServiceHost> Host(string template = "@DocumentNo", string telNo = "0812345678", int details = 1, bool start = false, Action<Product> product = null)
    {
        // Not started by default: mediator-driven tests need no bus subscriptions, and Seed
        // creates the schema itself.
        var host = new ServiceHost(withGateways: true);
        var p = new Product { CompanyCode = "C01", ProductCode = "P01", TemplateNo = "T1", ProductName = "Invoice", SmstemplateId = 1, SmsSenderId = 1 };
        // Runs before seeding, so a test can change the product row, for example clear its SMS
        // template or set a sub-domain.
        product?.Invoke(p);
        host.Seed(p, new Company { CompanyCode = "C01", CompanyName = "Acme", HashKey = "hash-key", SubDomain = "acme" },
            new Template { TemplateId = 1, CustomerCode = "C01", TemplateContent = template },
            new SmsSender { SenderId = 1, CustomerCode = "C01", SenderName = "ACME" },
            new Document { DocumentType = "T02", DocumentNameTh = "ใบแจ้งหนี้", DocumentNameEn = "Invoice" },
            new JobTask { EtaxNo = "E1", CompanyCode = "C01", ProductCode = "P01", TemplateNo = "T1", DateCreated = DateCreated });
        // Details are numbered from 1, so details: 3 gives D1, D2 and D3 with PDFs D1.pdf to
        // D3.pdf, all sharing telNo.
        for (var i = 1; i <= details; i++)
        {
            var pdf = Path.Combine(host.Root, $"D{i}.pdf");
            using (var document = new PdfDocument())
            {
                document.AddPage();
                document.Save(pdf);
            }
            host.Seed(new JobTaskDetail
            {
                EtaxNo = "E1", DocumentNo = $"D{i}", CompanyCode = "C01", ProductCode = "P01", TemplateNo = "T1", DocumentType = "T02",
                SellerTaxNo = "0105500000001", BuyerNo = "B1", BuyerName = "Buyer", EmailAddress1 = "buyer@mail.example", SmstelNo = telNo,
                Pdfpath = pdf, DateDocument = DateDocument, DateCreated = DateCreated
            });
        }
        return start ? await host.StartAsync() : host;
    }

    /// <summary>
    /// The messages the SMS gateway stand-in took.
    /// </summary>
    private static string[] Sent(ServiceHost host) => Directory.GetFiles(Path.Combine(host.Root, "gateways", "sms"))
        .Select(f => JsonDocument.Parse(File.ReadAllText(f)).RootElement.GetProperty("Message").GetString()).Order().ToArray();

    /// <summary>
    /// Each command gets a fresh scope; the bool is the handler's result.
    /// </summary>
    private static async Task<bool> Send(ServiceHost host, Command command)
    {
        using var scope = host.Provider.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<IMediatorHandler>().SendCommand(command);
    }

    [Fact]
    public async Task Sms_task_sends_each_detail_with_every_token_filled_and_a_short_link()
    {
        // Six tokens in one template. TradeDateShortEN renders DateDocument as day, short English
        // month and year, and AccountName comes out as the detail's BuyerName.
        await using var host = await Host("@CompanyName @DocumentNameEN @DocumentNo @TradeDateShortEN @AccountName @DocumentShortenUri", details: 2, start: true);

        await host.PublishAsync(new ProcessTaskSmsDeliveryIntegrationEvent("E1"));

        // TotalQty reaching 2 marks both details handled; each report then shows success, a
        // transaction id and one credit.
        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.EDocTasks.Single().TotalQty) == 2));
        var sent = Sent(host);
        Assert.Equal(2, sent.Length);
        foreach (var (message, documentNo) in sent.Zip(["D1", "D2"]))
        {
            // The short link is GatewayUrl followed by a generated key, so only its prefix is
            // fixed.
            Assert.StartsWith($"Acme Invoice {documentNo} 05 Mar 2024 Buyer {host.GatewayUrl}/", message);
        }
        Assert.Equal(2, host.Query(db => db.EDocSmsreports.Count(r => r.IsSuccess == true && r.TransactionId != null && r.Credit == 1)));
    }

    [Fact]
    public async Task Scheduled_sms_to_a_badly_formatted_number_records_the_reject_reason_and_sends_nothing()
    {
        // Five digits fail the ten-digit number rule checked in ValidationTests.
        await using var host = await Host(telNo: "12345", start: true);

        await host.PublishAsync(new ProcessTaskScheduleSmsDeliveryIntegrationEvent("E1", "D1"));

        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.EDocSmsreports.Single().IsSuccess == false)));
        var report = host.Query(db => db.SmsDeliveryReports.Single());
        // The failure is stored as a FAIL report with its reason and the number tried. The detail
        // still gets DeliveryMethod Sms, although the gateway receives no request.
        Assert.Equal(("FAIL", "Sms format invalid", "12345"), (report.Status, report.RejectReason, report.TelephoneNo));
        Assert.Equal((int)DocumentDeliveryMethods.Sms, host.Query(db => db.JobTaskDetails.Single().DeliveryMethod));
        Assert.Empty(Sent(host));
    }

    [Fact]
    public async Task Resent_sms_with_a_new_password_encrypts_the_pdf_keeps_the_original_and_uses_the_override_number()
    {
        await using var host = await Host("@DocumentNo @TelephoneNumber");

        // The override number and resend id 7 take the place of the detail's SmstelNo and its
        // document number in the message.
        Assert.True(await Send(host, new ProcessTaskScheduleSmsDeliveryCommand("E1", "D1", "0899999999", 7) { NewPassword = "secret" }));

        var pdf = Path.Combine(host.Root, "D1.pdf");
        // The PDF is encrypted in place with NewPassword, and the unencrypted original is kept
        // beside it as D1.original.pdf.
        Assert.ThrowsAny<Exception>(() => PdfReader.Open(pdf, PdfDocumentOpenMode.Import).Dispose());
        PdfReader.Open(pdf, "secret", PdfDocumentOpenMode.Import).Dispose();
        PdfReader.Open(Path.Combine(host.Root, "D1.original.pdf"), PdfDocumentOpenMode.Import).Dispose();
        Assert.Equal("7 0899999999", Sent(host).Single());
        Assert.Equal(7, host.Query(db => db.SmsDeliveryReports.Single().ResendRequestId));
    }

    [Fact]
    public async Task Sms_to_a_detail_with_two_numbers_reports_and_sends_to_each()
    {
        await using var host = await Host(telNo: "0812345678,0898765432");

        // SmstelNo holds a comma-separated list, and each number gets its own delivery report and
        // SMS.
        Assert.True(await Send(host, new ProcessTaskScheduleSmsDeliveryCommand("E1", "D1")));

        Assert.Equal(["0812345678", "0898765432"], host.Query(db => db.SmsDeliveryReports.Select(r => r.TelephoneNo).Order().ToArray()));
        Assert.Equal(["D1", "D1"], Sent(host));
    }

    [Fact]
    public async Task Sms_task_without_a_template_raises_no_sms_template_configured()
    {
        await using var host = await Host(product: p => p.SmstemplateId = null);

        // Without a template the command returns false and its message is stored as an event, with
        // no SMS sent.
        Assert.False(await Send(host, new ProcessTaskSmsDeliveryCommand("E1")));

        Assert.Contains("No sms template configured", host.Query(db => db.StoredEvents.Select(e => e.Message).ToList()));
        Assert.Empty(Sent(host));
    }

    [Fact]
    public async Task Send_all_sms_queues_one_scheduled_sms_per_detail_whose_sms_failed_into_one_eDoc_task()
    {
        // The bad number makes all three scheduled SMS fail first, leaving every detail with
        // SmsStatus FAIL.
        await using var host = await Host(telNo: "12345", details: 3, start: true);
        foreach (var documentNo in new[] { "D1", "D2", "D3" })
        {
            await host.PublishAsync(new ProcessTaskScheduleSmsDeliveryIntegrationEvent("E1", documentNo));
        }
        // The scheduled events run side by side; one that loses the race for the task waits up to 30 s and retries.
        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.JobTaskDetails.Count(d => d.SmsStatus == "FAIL")) == 3, seconds: 60));
        // Sets every number directly in the database, outside change tracking, so that only a
        // resend can now succeed.
        host.Query(db => db.JobTaskDetails.ExecuteUpdate(s => s.SetProperty(d => d.SmstelNo, "0812345678")));

        // No detail of company C02 lies in the date range, so the command returns false; for C01
        // the three failed details are queued again.
        Assert.False(await Send(host, new SendAllSmsCommand(new SendAllJobDetail { CompanyCode = "C02", DateStart = DateCreated, DateEnd = DateCreated })));
        Assert.True(await Send(host, new SendAllSmsCommand(new SendAllJobDetail { CompanyCode = "C01", DateStart = DateCreated, DateEnd = DateCreated })));

        // All three resends run through one eDoc task whose TotalQty reaches 3, and every detail
        // ends as SUCCESS.
        Assert.True(await ServiceHost.WaitUntil(() => Sent(host).SequenceEqual(["D1", "D2", "D3"]) && host.Query(db => db.EDocTasks.Sum(t => t.TotalQty)) == 3));
        Assert.Single(host.Query(db => db.EDocTasks.ToList()));
        Assert.All(host.Query(db => db.JobTaskDetails.ToList()), d => Assert.Equal("SUCCESS", d.SmsStatus));
    }

    // Rules the messages rest on.

    [Fact]
    public async Task Template_tokens_fill_longest_first_with_thai_dates_an_unpadded_month_and_no_email()
    {
        // Pipes split the output by token. @TradeDateTH must be filled before @TradeDate, or the
        // shorter token would replace its prefix and leave "TH" behind.
        await using var host = await Host("@TradeDateTH|@TradeDate|@CycleTH|@Cycle|@Month|@EmailAddress1|{AccountHash}|@DocumentShortenUri");

        Assert.True(await Send(host, new ProcessTaskScheduleSmsDeliveryCommand("E1", "D1")));

        var parts = Sent(host).Single().Split('|');
        // Thai forms use the Buddhist-era year, which is the Gregorian year plus 543. Month is the
        // month number without padding, and @EmailAddress1 stays empty even though the detail has
        // an address.
        Assert.Equal(["05/03/2567", "05/03/2024", "09/03/2567", "09/03/2024", "3", ""], parts[..6]);
        // The short link is GatewayUrl, a slash, and the AccountHash value from the same message.
        Assert.Equal($"{host.GatewayUrl}/{parts[6]}", parts[7]);
    }

    [Fact]
    public async Task Short_link_key_encrypts_company_cycle_and_doc_id_under_the_product_sub_domain()
    {
        // The product's sub-domain "shop" is used in place of the company's.
        await using var host = await Host("{AccountHash}", product: p => p.SubDomain = "shop");

        Assert.True(await Send(host, new ProcessTaskScheduleSmsDeliveryCommand("E1", "D1")));

        var docId = host.Query(db => db.DocOneFiles.Single().DocId);
        // The gateway app stores each short link as a file named after its key, and here the key
        // is the whole message.
        var link = JsonDocument.Parse(File.ReadAllText(Path.Combine(host.Root, "gateways", "shortener", Sent(host).Single() + ".json"))).RootElement;
        Assert.Equal($"shop-{docId}", link.GetProperty("Title").GetString());
        var url = link.GetProperty("Url").GetString();
        Assert.StartsWith($"{host.GatewayUrl}/docone/shop/", url);
        // Decrypting the key with the company HashKey gives the company code, the two-digit year,
        // month and day of DateCreated, and the DocOneFile id, run together.
        Assert.Equal($"C01240309{docId}", CryptographyExtensions.DecryptString(url.Split('/').Last(), "hash-key"));
    }
}
