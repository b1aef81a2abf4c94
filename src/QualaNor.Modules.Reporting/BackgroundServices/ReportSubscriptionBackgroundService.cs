namespace QualaNor.Modules.Reporting.BackgroundServices;

using System;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Nito.AsyncEx;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Core.Extensions;
using Microsoft.Extensions.Logging;
using System.Linq;
using QualaNor.Core.DbModels.NotificationTargets;

/// <summary>
/// Background service responsible for processing scheduled report subscriptions.
/// </summary>
public class ReportSubscriptionBackgroundService : BackgroundService
{
    private readonly IServiceScopeFactory serviceScopeFactory;
    private readonly IHostApplicationLifetime applicationLifetime;
    private static ILogger log => LogHelper.GetLogger<ReportSubscriptionBackgroundService>();
    private readonly AsyncAutoResetEvent signal = new();

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportSubscriptionBackgroundService"/> class.
    /// </summary>
    public ReportSubscriptionBackgroundService(IServiceScopeFactory serviceScopeFactory, IHostApplicationLifetime applicationLifetime)
    {
        this.serviceScopeFactory = serviceScopeFactory;
        this.applicationLifetime = applicationLifetime;
    }

    /// <inheritdoc/>
    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // The SavedChanges handler is detached in finally, so it is removed on every exit path,
        // including errors and cancellation.
        try
        {
            // Wait for it to finish starting
            await applicationLifetime.WaitForApplicationStartedAsync(stoppingToken).ConfigureAwait(false);
            
            log.Info(m => m("Report subscription background service started."));
            
            // Subscribing only after startup means saves made before this point raise no signal;
            // the first query below still picks up anything already scheduled.
            EfObservableDbTracker.SavedChanges += EfObservableDbTracker_SavedChanges;

            // Keep running until cancelled
            while (!stoppingToken.IsCancellationRequested)
            {
                ReportSubscription reportSubscription;
                using (var scope = this.serviceScopeFactory.CreateAuthScope(AuthContext.FullSystemAccess))
                {
                    var db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();
                    // Only the earliest subscription with a person target is loaded each pass;
                    // subscriptions with other targets are never selected here.
                    reportSubscription = db.ReportSubscriptions
                        .AsNoTracking()
                        .Include(m => m.Target)
                        .Where(m => m.Target is PersonTarget)
                        .OrderBy(m => m.ScheduledDate)
                        .FirstOrDefault();
                }
                
                // If nothing is scheduled, then wait for a signal
                if (reportSubscription == null)
                {
                    // An auto-reset signal wakes one waiter and clears itself, so one set releases
                    // exactly one pending wait.
                    await signal.WaitAsync(stoppingToken).ConfigureAwait(false);
                    continue;
                }

                // Ready to run?
                if (reportSubscription.ScheduledDate <= DateTime.UtcNow)
                {
                    // The cast holds because the query filtered on PersonTarget.
                    var target = (PersonTarget)reportSubscription.Target;
                    // Processing runs under the target user's auth scope, so the report is
                    // generated with that user's access rather than full system access.
                    try
                    {
                        using (var personScope = this.serviceScopeFactory.CreateUserAuthScope(target.UserId))
                        {
                            // Process in a scope for a user
                            var processor = personScope.ServiceProvider.GetRequiredService<ReportSubscriptionProcessor>();
                            await processor.ProcessAsync(reportSubscription, stoppingToken).ConfigureAwait(false);
                        }
                    }
                    catch (Exception ex) when (!stoppingToken.IsCancellationRequested)
                    {
                        log.Error(m => m("Processing a report subscription failed."), ex);
                    }
                    
                    // Give it a rest, since the mail part can easily fail.
                    await Task.Delay(TimeSpan.FromSeconds(1), stoppingToken).ConfigureAwait(false);
                }
                else
                {
                    // Waking on either the signal or the delay lets a newly saved earlier
                    // ScheduledDate preempt this wait instead of waiting out the old one.
                    // The delay is kept within what Task.Delay accepts: a date passed since the
                    // check above gives zero, and one far ahead waits about 24 days and checks again.
                    var delay = TimeSpan.FromMilliseconds(Math.Clamp((reportSubscription.ScheduledDate - DateTimeOffset.UtcNow).TotalMilliseconds, 0, int.MaxValue));
                    using var waitCts = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken);
                    await Task.WhenAny(signal.WaitAsync(waitCts.Token), Task.Delay(delay, waitCts.Token))
                        .ConfigureAwait(false);
                    waitCts.Cancel();
                }
            }

            log.Info(m => m("Report subscription background service stopped."));
        }
        catch (OperationCanceledException) when (stoppingToken.IsCancellationRequested)
        {
            log.Info(m => m("Report subscription background service was cancelled."));
        }
        catch (Exception ex)
        {
            log.Error(m => m("Report subscription background service stopped unexpectedly due to an error."), ex);
        }
        finally
        {
            EfObservableDbTracker.SavedChanges -= EfObservableDbTracker_SavedChanges;
        }
    }

    /// <summary>
    /// Event handler for the database tracker's SavedChanges event.
    /// Triggers the background service to reevaluate the scheduled
    /// future report subscription event in order to run it on time.
    /// </summary>
    private void EfObservableDbTracker_SavedChanges(object sender, Sylenix.Observable.EventArguments.SavedChangesEventArgs e)
    {
        // Only new subscriptions or changes to ScheduledDate wake the loop; other edits leave the
        // current wait running.
        if (e.NewItems.OfType<ReportSubscription>().Any() ||
            e.ModifiedItems.Any(m => m.Entity is ReportSubscription && 
                                     m.ModifiedProperties.Any(p => p.PropertyName == nameof(ReportSubscription.ScheduledDate))))
        {
            signal.Set();
        }
    }
}
