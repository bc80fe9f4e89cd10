/*
 * Tests three handlers run through a ServiceHost: a LINE push that completes a job task request, a
 * user update that writes the user and its product authorizations, and webhook notifications
 * posted to a company's endpoints. Some tests start the host, publish an integration event, and
 * poll the database or the files read back from the host's "gateways" folder until the expected
 * state appears. Others resolve a handler or service from a scope and await it directly, without
 * starting the host. Paths that only log are checked through a copy of the Exceptionless client's
 * log, installed once when the class is first used.
 */
using System.Text;
using Exceptionless;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using valdaRia.Core.Domain.ViewModels;
using valdaRia.Delivery.Domain.Events;
using valdaRia.Delivery.Domain.IntegrationEventHandlers;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Interfaces;
using valdaRia.Delivery.Domain.Models.Constants;
using valdaRia.Delivery.Domain.ViewModels;
using valdaRia.Delivery.Domain.ViewModels.LineMessaging;
using valdaRia.Domain.Core.Enums;
using valdaRia.Domain.Core.Models;
using Xunit;

namespace valdaRia.Delivery.Tests;

/// <summary>
/// LINE message, user update, webhook notification.
/// </summary>
public class LineUserWebhookJobTests
{
    /// <summary>
    /// Static, so one copy serves every test in the class. Readers filter its lines by a per-run
    /// Guid so entries written by other tests cannot match.
    /// </summary>
    private static readonly StringBuilder ErrorLog = CopyErrorLog();

    /// <summary>
    /// Wraps whatever writer Default.Log already holds, so existing logging goes on and every line
    /// also reaches the builder.
    /// </summary>
    private static StringBuilder CopyErrorLog()
    {
        var copy = new StringBuilder();
        ExceptionlessClient.Default.Log = new Tee(ExceptionlessClient.Default.Log, copy);
        return copy;
    }

    /// <summary>
    /// Lines reach the copy only through WriteLine(string), the one write this class overrides.
    /// </summary>
    private sealed class Tee(TextWriter inner, StringBuilder copy) : TextWriter
    {
        public override Encoding Encoding => Encoding.UTF8;
        public override void WriteLine(string value)
        {
            // The wrapped writer may be null when no log was set before, hence the
            // null-conditional call.
            inner?.WriteLine(value);
            lock (copy) copy.AppendLine(value);
        }
    }

    /// <summary>
    /// Template token "tok" ties the event to company C01 through the seeded TemplateToken row. The
    /// last argument is the channel token, which the push test below shows the gateway stub accepts
    /// as a success.
    /// </summary>
    private static SendLineMessageEvent LineEvent(string jobTaskRequestId) => new("E1", new DeliveryModel
    {
        DeliveryInfo = new() { JobTaskRequestId = jobTaskRequestId, TemplateToken = "tok" },
        Documents = [new() { Header = new()
        {
            ExchangedDocument = new() { Id = "D1", CreationDateTime = "2567-05-01T10:00:00" },
            SellerTradeParty = new() { Name = "Acme" },
            BuyerTradeParty = new() { TaxIdSchemeId = "TXID" }
        } }]
    }, "channel-token");

    [Fact]
    public async Task Line_message_pushes_a_flex_message_opening_the_short_link_and_updates_the_request()
    {
        // withGateways is needed because the push must be answered and recorded under
        // gateways/line.
        await using var host = new ServiceHost(withGateways: true);
        var id = Guid.NewGuid();
        // The JobTaskDetail for E1/D1 carries a DocOne file id, which the document URL needs;
        // without it the handler logs "Unable to create a valid document URL" (second case of the
        // next test). The request starts at status 1 so the change to Completed is visible.
        host.Seed(new Company { CompanyCode = "C01", SubDomain = "acme", HashKey = "hk" },
            new TemplateToken { Token = "tok", CompanyCode = "C01" },
            new JobTaskDetail { EtaxNo = "E1", DocumentNo = "D1", PdfDocOneFileId = 42 },
            new JobTaskRequest { Id = id, LineUserId = "U1", BuyerName = "Somchai", StatusId = 1 });
        await host.StartAsync();

        await host.PublishAsync(LineEvent(id.ToString()));

        // Completed status marks the handler's end, so the checks below run only after it has
        // written everything.
        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.JobTaskRequests.Find(id).StatusId) == StatusConstants.Completed));
        var request = host.Query(db => db.JobTaskRequests.Find(id));
        // The handler copies the event's e-tax number and the document's id onto the request.
        Assert.Equal(("E1", "D1"), (request.ETaxNo, request.DocumentNo));
        // Single() also asserts that exactly one push was sent.
        var pushed = JObject.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(host.Root, "gateways", "line")).Single()));
        Assert.Equal("U1", (string)pushed["to"]);
        // The first footer button of the flex message must open the same URI the request stored as
        // DocumentUri.
        Assert.Equal(request.DocumentUri.ToString(), (string)pushed["messages"][0]["contents"]["footer"]["contents"][0]["action"]["uri"]);
    }

    [Theory]
    [InlineData("bad-", "Invalid JobTaskRequestId")]
    [InlineData("", "Unable to create a valid document URL")] // no task detail, so no DocOne file
    public async Task Line_message_with_a_bad_job_task_request_id_or_no_document_only_logs(string prefix, string message)
    {
        // "bad-" makes the id fail to parse as a Guid. With "", the id is valid, but no
        // JobTaskDetail is seeded, so no DocOne file exists and no URL can be made.
        await using var host = await new ServiceHost().StartAsync();
        var id = Guid.NewGuid().ToString();
        host.Seed(new Company { CompanyCode = id, SubDomain = "acme", HashKey = "hk" }, new TemplateToken { Token = "tok", CompanyCode = id });

        await host.PublishAsync(LineEvent(prefix + id));

        Assert.True(await ServiceHost.WaitUntil(() =>
        {
            // The id is unique to this run, and "bad-" + id still contains it, so each case
            // matches only its own log line.
            lock (ErrorLog) return ErrorLog.ToString().Split('\n').Any(l => l.Contains(message) && l.Contains(id));
        }));
    }

    [Theory]
    [InlineData("channel-token", typeof(SendLineMessageSuccessResponse))]
    [InlineData("", typeof(SendLineMessageErrorResponse))]
    public async Task Line_push_answer_is_read_as_success_or_error(string token, Type expected)
    {
        // The host is never started; the service is called directly and the gateway stub decides
        // the answer.
        await using var host = new ServiceHost(withGateways: true);
        using var scope = host.Provider.CreateScope();

        var response = await scope.ServiceProvider.GetRequiredService<ILineMessageService>()
            .SendPushMessageAsync(new SendLineMessageRequest { To = "U1", Messages = [new() { Type = "text" }] }, token);

        // The service turns the stub's answer into one of two response types: "channel-token"
        // gives success, an empty token gives the error type.
        Assert.IsType(expected, response);
    }

    /// <summary>
    /// C01 has product P1 under two templates and P2, and C02 has P3. One authorization per
    /// distinct company product code therefore gives two rows for a C01 user, not three or four.
    /// </summary>
    private static Product[] Products() =>
    [
        new() { CompanyCode = "C01", ProductCode = "P1", TemplateNo = "T1", ProductName = "Invoice" },
        new() { CompanyCode = "C01", ProductCode = "P1", TemplateNo = "T2", ProductName = "Invoice" },
        new() { CompanyCode = "C01", ProductCode = "P2", TemplateNo = "T1", ProductName = "Receipt" },
        new() { CompanyCode = "C02", ProductCode = "P3", TemplateNo = "T1", ProductName = "Other" }
    ];

    /// <summary>
    /// Sorted product codes of every authorization row in the database, whichever user holds it.
    /// </summary>
    private static string[] Authorizations(ServiceHost host) =>
        host.Query(db => db.UserAuthorizations.Select(a => a.ProductCode).OrderBy(c => c).ToArray());

    [Fact]
    public async Task User_update_adds_a_new_user_with_one_authorization_per_company_product()
    {
        await using var host = new ServiceHost();
        host.Seed(Products());
        await host.StartAsync();

        // The user does not exist yet; FullName becomes the new row's DisplayName.
        await host.PublishAsync(new UpdateUserEvent(new UserDto { UserId = "u1", CompanyCode = "C01", FullName = "Somchai", PictureUrl = "p.png" }));

        Assert.True(await ServiceHost.WaitUntil(() => Authorizations(host).Length == 2));
        Assert.Equal(["P1", "P2"], Authorizations(host));
        Assert.Equal("Somchai", host.Query(db => db.Users.Find("u1").DisplayName));
    }

    /// <summary>
    /// Level 0: the seeded P1 row is kept, and only P2 is added, giving P1, P2 without a duplicate.
    /// Level 99 adds nothing, leaving only P1. The display name is updated in both cases.
    /// </summary>
    [Theory]
    [InlineData(0, new[] { "P1", "P2" })]
    [InlineData(99, new[] { "P1" })]
    public async Task User_update_adds_only_missing_authorizations_and_none_to_an_admin(int accessLevel, string[] expected)
    {
        await using var host = new ServiceHost();
        host.Seed([.. Products(), new User { UserId = "u1", DisplayName = "Old", CreatedBy = "x" },
            new UserAuthorization { UserId = "u1", ProductCode = "P1", SectionName = "Invoice", CreatedBy = "x" }]);
        using var scope = host.Provider.CreateScope();

        // Awaited directly, so the assertions need no polling.
        await scope.ServiceProvider.GetRequiredService<UpdateUserEventHandler>()
            .Handle(new UpdateUserEvent(new UserDto { UserId = "u1", CompanyCode = "C01", FullName = "New", AccessLevel = accessLevel }));

        Assert.Equal(expected, Authorizations(host));
        Assert.Equal("New", host.Query(db => db.Users.Find("u1").DisplayName));
    }

    /// <summary>
    /// Points the webhook at the gateway stub under /webhooks/{name}; Received reads it back from
    /// gateways/webhooks/{name}. Each event type becomes a row with Topic 1, Event as the enum's
    /// int and TopicEvent as its name.
    /// </summary>
    private static WebhookSetting Hook(ServiceHost host, string companyCode, string name, params WebhookEventType[] events) => new()
    {
        CompanyCode = companyCode,
        ProfileName = name,
        WebHookUrl = new Uri($"{host.GatewayUrl}/webhooks/{name}"),
        Events = events.Select(e => new WebhookSettingEvent { Topic = 1, Event = (int)e, TopicEvent = e.ToString() }).ToList()
    };

    private static string[] Received(ServiceHost host, string name)
    {
        var folder = Path.Combine(host.Root, "gateways", "webhooks", name);
        // A missing folder means nothing was posted to that webhook.
        return Directory.Exists(folder) ? Directory.GetFiles(folder).Select(File.ReadAllText).ToArray() : [];
    }

    [Fact]
    public async Task Webhook_notification_is_posted_to_each_enabled_webhook_of_the_company()
    {
        await using var host = new ServiceHost(withGateways: true);
        // Both webhooks of C01 enable EmailSent, b alongside SmsSent.
        host.Seed(Hook(host, "C01", "a", WebhookEventType.EmailSent), Hook(host, "C01", "b", WebhookEventType.SmsSent, WebhookEventType.EmailSent));
        await host.StartAsync();

        await host.PublishAsync(new WebhookNotificationEvent("E1", "D1", "C01", WebhookEventType.EmailSent));

        // Each webhook must have exactly one body, equal as compact JSON: camelCase fields and the
        // event type written by name.
        Assert.True(await ServiceHost.WaitUntil(() => new[] { "a", "b" }.All(name =>
            JObject.Parse(Received(host, name).Single()).ToString(Newtonsoft.Json.Formatting.None)
                == """{"etaxNo":"E1","documentNo":"D1","companyCode":"C01","eventType":"EmailSent"}""")));
    }

    [Fact]
    public async Task Webhook_notification_skips_a_disabled_event_type_and_other_companies()
    {
        await using var host = new ServiceHost(withGateways: true);
        // a only has EmailSent, b has both types, and c belongs to C02.
        host.Seed(Hook(host, "C01", "a", WebhookEventType.EmailSent), Hook(host, "C01", "b", WebhookEventType.EmailSent, WebhookEventType.SmsSent),
            Hook(host, "C02", "c", WebhookEventType.SmsSent));
        using var scope = host.Provider.CreateScope();

        await scope.ServiceProvider.GetRequiredService<WebhookNotificationEventHandler>()
            .Handle(new WebhookNotificationEvent("E1", "D1", "C01", WebhookEventType.SmsSent));

        // SmsSent for C01 reaches only b: a lacks the event type and c is another company's.
        Assert.Equal((0, 1, 0), (Received(host, "a").Length, Received(host, "b").Length, Received(host, "c").Length));
    }
}
