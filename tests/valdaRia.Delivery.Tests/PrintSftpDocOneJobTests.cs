/*
 * Tests print delivery, external SFTP upload, DocOne archive rows and DocOne access logs. Seed
 * builds one company with an encrypted SFTP host and port, a product with encrypted SFTP
 * credentials, and job task E1 with detail D1. Some tests publish integration events to a started
 * host and poll. Others send the matching command through IMediatorHandler in a scope and check
 * its boolean result, stored events or domain notifications. The SFTP server runs on the same
 * machine, so uploaded files are read straight from the remote path, and Dispose removes each
 * test's remote folder.
 */
using Microsoft.Extensions.DependencyInjection;
using valdaRia.Delivery.Domain.Commands.DocOne;
using valdaRia.Delivery.Domain.Commands.ExternalSftp;
using valdaRia.Delivery.Domain.Commands.Prints;
using valdaRia.Delivery.Domain.Extensions;
using valdaRia.Delivery.Domain.IntegrationEvents;
using valdaRia.Delivery.Domain.Models.TOne;
using valdaRia.Domain.Core.Bus;
using valdaRia.Domain.Core.Commands;
using valdaRia.Domain.Core.Enums;
using valdaRia.Domain.Core.Events;
using valdaRia.Domain.Core.Models;
using valdaRia.Domain.Core.Notifications;
using Xunit;
using ZonedDateTime;

namespace valdaRia.Delivery.Tests;

/// <summary>
/// Print delivery, external SFTP upload, DocOne archive and access logs. The SFTP
/// tests need the local SSH server and user that .ci/run sets up.
/// </summary>
public class PrintSftpDocOneJobTests : IDisposable
{
    /// <summary>
    /// Key encrypts the seeded host, user name and password.
    /// </summary>
    private const string SftpUser = "valdaria-sftp", SftpPassword = "valdaria-sftp-pass", Key = "test-key";
    private const int SftpPort = 22;
    /// <summary>
    /// xUnit builds a new instance per test, so each test uploads into its own folder, named by a
    /// Guid, under the SFTP user's home.
    /// </summary>
    private readonly string remote = $"/home/{SftpUser}/{Guid.NewGuid():N}";

    public void Dispose()
    {
        // Recursive, because uploads create nested folders.
        if (Directory.Exists(remote)) Directory.Delete(remote, true);
    }

    /// <summary>
    /// Company C1 (base path, features, SFTP host and port) with product P1/T1 (SFTP user and
    /// password), task E1 and its detail D1; returns the base path.
    /// </summary>
    private static string Seed(ServiceHost host, EnabledFeatures features = EnabledFeatures.None, string password = SftpPassword)
    {
        // The working and print folders used by the print tests sit under this base path.
        var basePath = Path.Combine(host.Root, "storage", "C1");
        // The product and template on the detail, P1/T1, select the product row that holds the
        // SFTP credentials. The task's DataFileName "batch01.txt" gives the "batch01" folder in
        // the SolraBexUpStream case below.
        host.Seed(
            new Company { CompanyCode = "C1", BasePath = basePath, EnabledFeatures = features, ExternalSftphost = "127.0.0.1".EncryptString(Key), ExternalSftpport = SftpPort },
            new Product { CompanyCode = "C1", ProductCode = "P1", TemplateNo = "T1", ExternalSftpusername = SftpUser.EncryptString(Key), ExternalSftppassword = password.EncryptString(Key) },
            new JobTask { EtaxNo = "E1", CompanyCode = "C1", DataFileName = "batch01.txt" },
            new JobTaskDetail { EtaxNo = "E1", DocumentNo = "D1", CompanyCode = "C1", ProductCode = "P1", TemplateNo = "T1" });
        return basePath;
    }

    /// <summary>
    /// Creates missing parent folders and returns the path, so the result can be used as an upload
    /// source.
    /// </summary>
    private static string Write(string path, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Returns the command handler's boolean result.
    /// </summary>
    private static async Task<bool> Send(ServiceHost host, Command command)
    {
        using var scope = host.Provider.CreateScope();
        return await scope.ServiceProvider.GetRequiredService<IMediatorHandler>().SendCommand(command);
    }

    [Fact]
    public async Task Print_event_copies_the_working_csv_into_the_print_folder()
    {
        await using var host = await new ServiceHost().StartAsync();
        var basePath = Seed(host);
        var now = ZonedDateTimeHelper.Now;
        // The working CSV is named from the detail's template and the event's third argument: T1
        // and "5" give T1_5.csv, in a folder for today's date as yyyyMMdd.
        Write(Path.Combine(basePath, "working", now.ToString("yyyyMMdd"), "CSV", "T1_5.csv"), "a;b");

        await host.PublishAsync(new ProcessTaskPrintDeliveryIntegrationEvent("E1", "D1", "5"));

        // The print folder uses today's date with dots, yyyy.MM.dd, and keeps the file name.
        var printed = Path.Combine(basePath, "print", "csv", now.ToString("yyyy.MM.dd"), "T1_5.csv");
        Assert.True(await ServiceHost.WaitUntil(() => File.ReadAllText(printed) == "a;b"));
    }

    /// <param name="printed">The one file expected under print/csv/yyyy.MM.dd afterwards.</param>
    [Theory]
    [InlineData(EnabledFeatures.None, null, false, null, false)]
    [InlineData(EnabledFeatures.None, "2024-01-05", true, "2024.01.05/T1_5.csv", true)]
    [InlineData(EnabledFeatures.SolraBexUpStream, "2024-01-05", true, "batch01/T1_5.csv", true)]
    [InlineData(EnabledFeatures.SendAllToPrint, null, true, "T1_5_D1.csv", true)]
    [InlineData(EnabledFeatures.SendAllToPrint, null, true, null, false)]
    public async Task Print_chooses_its_csv_name_and_folder_by_feature(EnabledFeatures features, string dateCycle, bool working, string printed, bool expected)
    {
        // Cases: None with no date cycle and no working file prints nothing and returns false.
        // None with date cycle 2024-01-05 copies into a 2024.01.05 subfolder. SolraBexUpStream
        // uses the data file's name without extension, batch01. SendAllToPrint returns true when
        // T1_5_D1.csv is already in the print folder and adds nothing, and false when it is not
        // there.
        await using var host = new ServiceHost();
        var basePath = Seed(host, features);
        var now = ZonedDateTimeHelper.Now;
        // Today's date names this folder even when a date cycle is given; the date cycle only
        // picks a subfolder inside it.
        var printDir = Path.Combine(basePath, "print", "csv", now.ToString("yyyy.MM.dd"));
        if (working) Write(Path.Combine(basePath, "working", now.ToString("yyyyMMdd"), "CSV", "T1_5.csv"), "a;b");
        // With SendAllToPrint the PDF generation has already written the CSV into the print folder.
        if (features == EnabledFeatures.SendAllToPrint && printed != null) Write(Path.Combine(printDir, printed), "a;b");

        Assert.Equal(expected, await Send(host, new ProcessTaskPrintDeliveryCommand("E1", "D1", "5", dateCycle == null ? null : DateTime.Parse(dateCycle))));

        // Recursive, so files in date or batch subfolders are counted; at most one file is
        // expected.
        var files = Directory.Exists(printDir) ? Directory.GetFiles(printDir, "*", SearchOption.AllDirectories) : [];
        Assert.Equal(printed == null ? [] : [Path.Combine(printDir, printed)], files);
    }

    [Fact]
    public async Task Sftp_upload_event_lands_the_file_with_its_folders_made()
    {
        await using var host = await new ServiceHost().StartAsync();
        Seed(host);
        var source = Write(Path.Combine(host.Root, "doc.pdf"), "pdf-1");

        // Neither out nor 2024 exists on the server; the upload has to create both. The last
        // argument, false, is IsOverride.
        await host.PublishAsync(new UploadExternalSftpIntegrationEvent("E1", "D1", source, $"{remote}/out/2024/doc.pdf", false));

        Assert.True(await ServiceHost.WaitUntil(() => File.ReadAllText($"{remote}/out/2024/doc.pdf") == "pdf-1"));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public async Task Sftp_upload_over_an_existing_file_follows_IsOverride(bool isOverride)
    {
        await using var host = new ServiceHost();
        Seed(host);
        var source = Write(Path.Combine(host.Root, "doc.pdf"), "pdf-1");
        // A doubled "/" is skipped when the folders are made; the second upload finds its folder.
        Assert.True(await Send(host, new UploadExternalSftpCommand("E1", "D1", source, $"{remote}//a/doc.pdf", false)));
        Write(source, "pdf-2");

        // IsOverride true replaces the file and returns true. False leaves it in place and returns
        // false.
        Assert.Equal(isOverride, await Send(host, new UploadExternalSftpCommand("E1", "D1", source, $"{remote}/a/doc.pdf", isOverride)));

        Assert.Equal(isOverride ? "pdf-2" : "pdf-1", File.ReadAllText($"{remote}/a/doc.pdf"));
        // Only the refused upload stores an event of type Delivery.ExternalSftp.
        Assert.Equal(isOverride ? 0 : 1, host.Query(db => db.StoredEvents.Count(e => e.MessageType == "Delivery.ExternalSftp")));
    }

    [Fact]
    public async Task Sftp_upload_with_a_wrong_password_stores_an_error_and_fails()
    {
        await using var host = new ServiceHost();
        // Seeds the right user with a wrong encrypted password, so the SFTP login is refused.
        Seed(host, password: "wrong-password");
        var source = Write(Path.Combine(host.Root, "doc.pdf"), "pdf-1");

        Assert.False(await Send(host, new UploadExternalSftpCommand("E1", "D1", source, $"{remote}/doc.pdf", true)));

        Assert.Equal(EventTypes.ERROR, host.Query(db => db.StoredEvents.Single(e => e.MessageType == "Delivery.ExternalSftp").EventType));
        // Nothing, not even the target folder, is created when login fails.
        Assert.False(Directory.Exists(remote));
    }

    /// <summary>
    /// The archive row the DocOne tests add and then add again.
    /// </summary>
    private static DocOneFile File1() => new() { CustomerCode = "C1", ProductCode = "P1", DateCycle = new DateTime(2024, 1, 5), AccountName = "A1", FileName = "f1.pdf", AbsolutePath = "/x/f1.pdf" };

    [Fact]
    public async Task DocOne_file_event_adds_the_archive_row()
    {
        await using var host = await new ServiceHost().StartAsync();

        await host.PublishAsync(new ProcessTaskDocOneIntegrationEvent("E1", File1()));

        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.DocOneFiles.Single().AbsolutePath) == "/x/f1.pdf"));
    }

    [Fact]
    public async Task DocOne_file_already_archived_is_refused_with_a_notification()
    {
        await using var host = new ServiceHost();
        // Seeding the same file first makes the command's row a duplicate.
        host.Seed(File1());
        using var scope = host.Provider.CreateScope();

        Assert.False(await scope.ServiceProvider.GetRequiredService<IMediatorHandler>().SendCommand(new ProcessTaskDocOneCommand("E1", File1())));

        // The refusal is reported as one domain notification, and the seeded row stays the only
        // one.
        Assert.Contains("already exists", scope.ServiceProvider.GetRequiredService<IDomainNotificationHandler>().GetNotifications().Single().Value);
        Assert.Equal(1, host.Query(db => db.DocOneFiles.Count()));
    }

    [Fact]
    public async Task Access_log_events_add_rows_with_the_customers_api_key()
    {
        await using var host = await new ServiceHost().StartAsync();
        // The API key is looked up by company code against CustomerCode, so C1 resolves to K1.
        host.Seed(new DocOneApisKey { ApiKey = "K1", CustomerCode = "C1" });

        // This event carries no CompanyCode or Username; the test expects rows only from the two
        // events below it.
        await host.PublishAsync(new DocOneAccessLogGetFileInfoListIntegrationEvent("GetFileInfoList", "10.0.0.1", [9]));
        await host.PublishAsync(new DocOneAccessLogDownloadIntegrationEvent("SingleDownload", "10.0.0.1", [7, 8]) { CompanyCode = "C1", Username = "u1" });
        await host.PublishAsync(new DocOneAccessLogGetPdfFileIntegrationEvent("View", "10.0.0.1", [9]) { CompanyCode = "C1", Username = "u1" });

        // Two rows are expected: one from the download event and one from the PDF event.
        Assert.True(await ServiceHost.WaitUntil(() => host.Query(db => db.DocOneAccessLogs.Count()) == 2));
        // Ordering by Method puts GetPdfFile first. The PDF event stores Method "GetPdfFile"
        // although it was sent "View", with an empty Ref. The download stores its first id, 7, as
        // Ref and the ids as a JSON array.
        var logs = host.Query(db => db.DocOneAccessLogs.OrderBy(l => l.Method).Select(l => $"{l.ApiKey} {l.Method} {l.Ref} {l.Parameters} {l.Username}").ToList());
        Assert.Equal(["K1 GetPdfFile  [9] u1", "K1 SingleDownload 7 [7,8] u1"], logs);
    }

    [Fact]
    public async Task Access_log_of_a_customer_without_a_key_writes_none_and_stores_an_error()
    {
        await using var host = new ServiceHost();
        host.Seed(new DocOneApisKey { ApiKey = "K1", CustomerCode = "C1" });

        // C2 has no API key. The two commands take their arguments in different orders: the ids
        // come before the company for the download, and last for the PDF.
        Assert.False(await Send(host, new DocOneAccessLogDownloadCommand("SingleDownload", "10.0.0.1", [7], "C2", "u1")));
        Assert.False(await Send(host, new DocOneAccessLogGetPdfFileCommand("View", "10.0.0.1", "C2", "u1", [7])));

        Assert.Equal(0, host.Query(db => db.DocOneAccessLogs.Count()));
        // Each refused command stores one error event whose data is the company, a dash and the
        // ids.
        Assert.Equal(["C2 - [7]", "C2 - [7]"], host.Query(db => db.StoredEvents.Where(e => e.EventType == EventTypes.Error && e.Message == "DocOne ApiKey not found").Select(e => e.Data).ToList()));
    }
}
