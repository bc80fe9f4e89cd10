/*
 * Stages e-document files and marks the matching task detail ready to send, in two steps joined
 * through the bus. The copy handler checks the source, then writes it under
 * EDocStorageRoot/JobOrderNo. It copies the file as is or encrypts it first, and when
 * IsUpdateReady is set it publishes a copied event naming that one file. The copied handler polls
 * the same folder until every named file exists, then sends the ReadyToSend status command. Both
 * handlers build the folder from EDocStorageRoot and JobOrderNo, so the two path rules must stay
 * in step.
 */
using valdaRia.Core.Domain.EventHandlers;
using valdaRia.Domain.Core.Bus;
using System.Threading.Tasks;
using EventBus.Abstractions;
using valdaRia.Delivery.Domain.Commands.EDocs;
using valdaRia.Delivery.Domain.IntegrationEvents;
using Microsoft.Extensions.DependencyInjection;
using valdaRia.Core.Domain.Interfaces;
using Gofive.Hsm.Core.Interfaces;
using System.IO;
using Polly;
using Microsoft.Extensions.Options;
using System;
using System.Linq;
using Exceptionless;
using EventBus.Events;
using valdaRia.Core.Domain.Models;

namespace valdaRia.Delivery.Domain.IntegrationEventHandlers;

public class EDocIntegrationEventHandler : IntegrationEventHandler,
                IIntegrationEventHandler<CopyFileForEDocIntegrationEvent>,
                IIntegrationEventHandler<FileForEDocCopiedIntegrationEvent>
{
    private readonly IOptionsSnapshot<AppSettings> appSettingsOptions;
    private readonly IMediatorHandler mediator;
    private readonly IFileService fileService;
    private readonly IPdfEncrypter pdfEncrypter;
    /// <summary>
    /// Reads the snapshot on each access, so settings come from the scope resolved in the
    /// constructor.
    /// </summary>
    private AppSettings AppSettings => appSettingsOptions.Value;
    public EDocIntegrationEventHandler(
              IEventBus bus,
              IServiceScopeFactory serviceScopeFactory,
              IFileService fileService,
              IPdfEncrypter pdfEncrypter
          ) : base(bus, serviceScopeFactory)
    {
        appSettingsOptions = ServiceScope.ServiceProvider.GetRequiredService<IOptionsSnapshot<AppSettings>>();
        mediator = ServiceScope.ServiceProvider.GetRequiredService<IMediatorHandler>();
        this.fileService = fileService;
        this.pdfEncrypter = pdfEncrypter;
    }

    public async Task Handle(FileForEDocCopiedIntegrationEvent @event)
    {
        Console.WriteLine($"[CORE]FileForEDocCopiedIntegrationEvent received for JobOrderNo: {@event.JobOrderNo}, AccountNo: {@event.AccountNo}, DocumentNo: {@event.DocumentNo}, EDocDocumentNo: {@event.EDocDocumentNo}, FileName: {@event.FileName}");
        ExceptionlessClient.Default.CreateLog($"FileForEDocCopiedIntegrationEvent :{@event.AccountNo} going to send email", Exceptionless.Logging.LogLevel.Debug).AddObject(@event).Submit();
        // Must match the folder that Handle(CopyFileForEDocIntegrationEvent) writes into, or the
        // existence check never succeeds.
        var destFolder = Path.Combine(AppSettings.EDocStorageRoot, @event.JobOrderNo);

        // Retries while the found count differs from the number of names, with 5 retries one
        // second apart, so at most 6 checks over about 5 seconds. When the retries run out, Polly
        // returns the last count without throwing, and the status update below still runs.
        var readyPolicy = Policy
           .HandleResult<int>(found => found != @event.FileNames.Length)
           .WaitAndRetryAsync(retryCount: 5, sleepDurationProvider: _ => TimeSpan.FromSeconds(1));

        // If FileNames is null or empty, the wait is skipped and the code goes straight to the
        // status update.
        if (@event.FileNames?.Any() == true)
        {
            await readyPolicy.ExecuteAsync(async () =>
            {
                var found = 0;
                foreach (var item in @event.FileNames)
                {
                    // Null names count as found, so for ["a.pdf", null] with a.pdf present, found
                    // is 2, which equals Length 2, and the first check passes.
                    if (item is not null)
                    {
                        var file = Path.Combine(destFolder, item);
                        if (await fileService.ExistsAsync(file)) found++;
                    }
                    else
                        found++;
                }

                return found;
            });
        }

        Console.WriteLine($"[CORE] All files for JobOrderNo: {@event.JobOrderNo}, AccountNo: {@event.AccountNo}, DocumentNo: {@event.DocumentNo} are ready. Updating status to ReadyToSend.");
        // Runs after the wait, or straight away when there were no names; either way it sets the
        // same ReadyToSend status.
        await mediator.SendCommand(new UpdateEDocTaskDetailStatusCommand(@event.JobOrderNo, @event.AccountNo, @event.DocumentNo,
                                   Models.Constants.StatusConstants.EDocTask.ReadyToSend));
    }

    public async Task Handle(CopyFileForEDocIntegrationEvent @event)
    {
        Console.WriteLine($"[CORE]CopyFileForEDocIntegrationEvent received for JobOrderNo: {@event.JobOrderNo}, AccountNo: {@event.AccountNo}, DocumentNo: {@event.DocumentNo} IsUpdateReady {@event.IsUpdateReady}");
        // A missing source throws before any destination folder is created.
        if (!await fileService.ExistsAsync(@event.SourceFile))
        {
            throw new FileNotFoundException("CopyFileForEDoc Failed", @event.SourceFile);
        }

        var destFile = Path.Combine(AppSettings.EDocStorageRoot, @event.JobOrderNo, @event.FileName);
        await fileService.CreateDirectoryAsync(Path.GetDirectoryName(destFile));

        // An empty password means a plain copy that overwrites any existing destination and leaves
        // the source in place.
        if (string.IsNullOrEmpty(@event.Password))
        {
            Console.WriteLine($"[CORE] No password provided, copying file without encryption for source: {@event.SourceFile} to destination: {destFile}");
            await fileService.CopyAsync(@event.SourceFile, destFile, overWrite: true, deleteSource: false);
        }
        else
        {
            try
            {
                // The encrypter gets the source path, the password, and ETaxNo joined with the
                // password. The bytes it returns replace the destination content.
                var destData = pdfEncrypter.Encrypt(@event.SourceFile, @event.Password, @event.ETaxNo + @event.Password);

                await fileService.WriteAllBytesAsync(destFile, destData);
            }
            catch
            {
                // Logs and rethrows so the bus still sees the failure. This catch also covers a
                // failed write, not only a failed encryption.
                Console.WriteLine($"[CORE] Failed to encrypt PDF for source: {@event.SourceFile}, destination: {destFile} was not written");
                throw;
            }
        }
        // Without IsUpdateReady, nothing is published, and the status is left for another caller
        // to update.
        if (@event.IsUpdateReady)
        {
            Console.WriteLine($"[CORE] File copied successfully for JobOrderNo: {@event.JobOrderNo}, AccountNo: {@event.AccountNo}, DocumentNo: {@event.DocumentNo}. Updating status to ReadyToSend.");

            // Only this one file name is sent, so the copied handler waits just for this file.
            await this.EventBus.PublishAsync(new FileForEDocCopiedIntegrationEvent(@event.JobOrderNo, @event.AccountNo, @event.DocumentNo, @event.ETaxNo, @event.EDocDocumentNo, [@event.FileName]));
        }

    }
}
