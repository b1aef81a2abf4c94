/*
 * Runs a hosted loop that starts once the application has started. Each pass advances sync client
 * pointers and then purges the outbound queue, inside a full-system-access scope. It then sleeps
 * until a saved SyncOccurrence reaches RanToCompletion. The wake-up comes from the static
 * SavedChanges event, which sets an auto-reset signal; the handler is detached when the loop ends
 * in any way.
 */
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using Nito.AsyncEx;
using QualaNor.Core.Extensions;

namespace QualaNor.Modules.SyncQueueing.BackgroundServices;
public class SyncQueueUpgradePreparationService : BackgroundService
{
    private readonly IServiceScopeFactory serviceScopeFactory;
    private readonly IHostApplicationLifetime applicationLifetime;
    private static ILogger log => Sylenix.Logging.LogHelper.GetLogger<SyncQueueUpgradePreparationService>();
    /// <summary>
    /// A Set with no waiter stays signalled, so the next WaitAsync returns at once; several Sets
    /// before a wait collapse into a single extra pass.
    /// </summary>
    private readonly AsyncAutoResetEvent syncCompletedSignal = new AsyncAutoResetEvent();

    public SyncQueueUpgradePreparationService(IServiceScopeFactory serviceScopeFactory, IHostApplicationLifetime applicationLifetime)
    {
        this.serviceScopeFactory = serviceScopeFactory;
        this.applicationLifetime = applicationLifetime;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        try
        {
            // Delays the first pass until the host reports that startup has completed.
            await applicationLifetime.WaitForApplicationStartedAsync(stoppingToken).ConfigureAwait(false);
            log.Info(m => m("Sync queue upgrade preparation service started."));
            // This handler is invoked for every individual SaveChanges call on a scoped EF tracker - which unfortunately does not
            // correlate to an individual unit of work, so we can't easily wait until all changes for a unit of work have been saved.
            EfObservableDbTracker.SavedChanges += EfObservableDbTracker_SavedChanges;

            while (!stoppingToken.IsCancellationRequested)
            {
                // A new scope per pass gives a fresh QueuePreparationService and context, so
                // tracked entities don't build up across passes.
                using (var scope = serviceScopeFactory.CreateAuthScope(AuthContext.FullSystemAccess))
                {
                    var queueService = scope.ServiceProvider.GetRequiredService<QueuePreparationService>();
                    await queueService.AdvanceSyncClientPointers().ConfigureAwait(false);
                    await queueService.PurgeOutboundQueue().ConfigureAwait(false);
                }

                // On shutdown this throws OperationCanceledException, which the filtered catch
                // below logs as a cancellation.
                await syncCompletedSignal.WaitAsync(stoppingToken).ConfigureAwait(false);
            }

            log.Info(m => m("Sync queue upgrade preparation service stopped."));
        }
        catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
        {
            log.Warn(m => m("Sync queue upgrade preparation service cancelled."));
        }
        catch (Exception ex)
        {
            log.Error(m => m("Sync queue upgrade preparation service stopped unexpectedly due to an error."), ex);
        }
        finally
        {
            // The event is static, so without unsubscribing it would keep invoking this instance's
            // handler after the loop ends.
            EfObservableDbTracker.SavedChanges -= EfObservableDbTracker_SavedChanges;
        }
    }

    private void EfObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
    {
        // Any completed SyncOccurrence in the saved batch wakes the loop, whether or not it
        // belongs to a sync client.
        if (e.AllChangedEntities.OfType<SyncOccurrence>().Any(m => m.SyncState == SyncState.RanToCompletion))
        {
            syncCompletedSignal.Set();
        }
    }
}
