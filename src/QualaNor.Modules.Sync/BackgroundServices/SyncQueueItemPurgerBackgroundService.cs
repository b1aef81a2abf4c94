/*
 * Runs SyncQueueItemPurger as a hosted loop once the application has started, with no timer. One
 * run happens at start, and later runs happen only when the save handler signals that a sync
 * occurrence has left the Running state or was saved outside it. Each run resolves the purger from
 * a new scope with full system access. The handler is attached after startup and detached in the
 * finally block, so it is removed on normal stop, on cancellation and on error.
 */
namespace QualaNor.Modules.Sync.BackgroundServices;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Module.Sync.Options;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Nito.AsyncEx;
using Sylenix.Observable.EventArguments;

public class SyncQueueItemPurgerBackgroundService : BackgroundService
{
    private readonly IServiceScopeFactory serviceScopeFactory;
    private readonly IHostApplicationLifetime applicationLifetime;
    private static ILogger log => LogHelper.GetLogger<SyncQueueItemPurgerBackgroundService>();

    /// <summary>
    /// Set when a sync occurrence is saved with a state other than Running, and auto-reset so that
    /// bursts of saves cause one run.
    /// </summary>
    private readonly AsyncAutoResetEvent syncNotRunningSignal = new AsyncAutoResetEvent();

    public SyncQueueItemPurgerBackgroundService(
        IServiceScopeFactory serviceScopeFactory,
        IHostApplicationLifetime applicationLifetime)
    {
        this.serviceScopeFactory = serviceScopeFactory;
        this.applicationLifetime = applicationLifetime;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        try
        {
            // Waiting for startup keeps the first purge and the save handler from running before
            // the host has started. A cancellation during this wait goes to the cancellation
            // catch.
            await applicationLifetime.WaitForApplicationStartedAsync(stoppingToken).ConfigureAwait(false);

            log.Info(m => m("Sync queue purging started."));
            EfObservableDbTracker.SavedChanges += EfObservableDbTracker_SavedChanges;

            while (!stoppingToken.IsCancellationRequested)
            {
                using (var serviceScope = serviceScopeFactory.CreateAuthScope(AuthContext.FullSystemAccess))
                {
                    var purger = serviceScope.ServiceProvider.GetRequiredService<SyncQueueItemPurger>();
                    await purger.Purge(stoppingToken).ConfigureAwait(false);
                }
                // The loop sleeps between signals. A signal set while a purge is running is kept
                // and causes one more run right after it.
                await syncNotRunningSignal.WaitAsync(stoppingToken).ConfigureAwait(false);
            }

            log.Info(m => m("Sync queue purging stopped."));
        }
        catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
        {
            // Cancellation counts as a normal shutdown only when stoppingToken requested it.
            log.Info(m => m("Sync queue purging was cancelled."));
        }
        catch (Exception e)
        {
            // Any other exception ends the loop for good with no retry, and the error is logged.
            log.Error(m => m("Sync queue purging stopped unexpectedly due to an error."), e);
        }
        finally
        {
            EfObservableDbTracker.SavedChanges -= EfObservableDbTracker_SavedChanges;
        }
    }

    private void EfObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
    {
        // A run is triggered by new occurrences saved as not Running, or by modified occurrences
        // whose SyncState changed. A change between two non-Running states also triggers one, and
        // that run then finds nothing.
        if (
            e.NewItems.OfType<SyncOccurrence>().Any(m => m.SyncState != SyncState.Running) ||
            e.ModifiedItems.Any(m =>
                m.Entity is SyncOccurrence &&
                (((SyncOccurrence)m.Entity).SyncState != ((SyncOccurrence)m.OriginalEntity).SyncState)
            )
        )
        {
            syncNotRunningSignal.Set();
        }
    }
}
