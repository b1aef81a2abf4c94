/*
 * Runs SyncFailurePurger as a hosted loop once the application has started. Each run creates a new
 * service scope with full system access and resolves the purger from it. After each run the loop
 * waits on an auto-reset signal. A timer sets that signal at the configured PurgeInterval, and so
 * does any save that includes a new SyncFailure, so runs happen at start, on each tick and after
 * new failures. The save handler is attached after startup and detached in the outer finally,
 * however the loop ends.
 */
namespace QualaNor.Modules.Sync.BackgroundServices;

using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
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
using Timer = System.Timers.Timer;

public class SyncFailurePurgerBackgroundService : BackgroundService
{
    private readonly IServiceScopeFactory serviceScopeFactory;
    private readonly IHostApplicationLifetime applicationLifetime;
    private readonly IOptionsMonitor<SyncFailurePurgerOptions> optionsMonitor;
    private static ILogger log => LogHelper.GetLogger<SyncFailurePurgerBackgroundService>();

    /// <summary>
    /// Each wait consumes one set, and several sets before a wait count as one, so signals raised
    /// during a run lead to a single later run.
    /// </summary>
    private readonly AsyncAutoResetEvent purgeSignal = new AsyncAutoResetEvent();

    public SyncFailurePurgerBackgroundService(
        IServiceScopeFactory serviceScopeFactory,
        IHostApplicationLifetime applicationLifetime,
        IOptionsMonitor<SyncFailurePurgerOptions> optionsMonitor)
    {
        this.serviceScopeFactory = serviceScopeFactory;
        this.applicationLifetime = applicationLifetime;
        this.optionsMonitor = optionsMonitor;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        try
        {
            await applicationLifetime.WaitForApplicationStartedAsync(stoppingToken).ConfigureAwait(false);

            log.Info(m => m("Sync failure purging started."));
            EfObservableDbTracker.SavedChanges += EfObservableDbTracker_SavedChanges;

            using (var purgeTimer = new Timer(optionsMonitor.CurrentValue.PurgeInterval))
            {
                try
                {
                    purgeTimer.Elapsed += PurgeTimer_Elapsed;
                    purgeTimer.Start();

                    while (!stoppingToken.IsCancellationRequested)
                    {
                        // A new scope per run gives each run its own purger and dependencies, so
                        // none are kept across runs.
                        using (var serviceScope = serviceScopeFactory.CreateAuthScope(AuthContext.FullSystemAccess))
                        {
                            var purger = serviceScope.ServiceProvider.GetRequiredService<SyncFailurePurger>();
                            await purger.Purge(stoppingToken).ConfigureAwait(false);
                        }
                        await purgeSignal.WaitAsync(stoppingToken).ConfigureAwait(false);
                    }
                }
                finally
                {
                    purgeTimer.Elapsed -= PurgeTimer_Elapsed;
                    purgeTimer.Stop();
                }
            }

            log.Info(m => m("Sync failure purging stopped."));
        }
        catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
        {
            // Cancellation from stoppingToken is treated as a normal shutdown and logged as info.
            // Any other exception ends the loop and is logged as an error.
            log.Info(m => m("Sync failure purging was cancelled."));
        }
        catch (Exception e)
        {
            log.Error(m => m("Sync failure purging stopped unexpectedly due to an error."), e);
        }
        finally
        {
            EfObservableDbTracker.SavedChanges -= EfObservableDbTracker_SavedChanges;
        }
    }

    private void PurgeTimer_Elapsed(object sender, ElapsedEventArgs e)
    {
        purgeSignal.Set();
        var timer = (Timer)sender;
        // The interval is reread on each tick, so a changed PurgeInterval applies from the next
        // period. The first period uses the value read at start.
        timer.Interval = optionsMonitor.CurrentValue.PurgeInterval.TotalMilliseconds;
    }

    private void EfObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
    {
        if (e.NewItems.OfType<SyncFailure>().Any())
        {
            purgeSignal.Set();
        }
    }
}
