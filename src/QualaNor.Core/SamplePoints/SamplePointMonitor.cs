/*
 * Subscribes to the static SavedChanges event of EfObservableDbTracker and queues a RadResponder
 * notification for each sample point that is saved as Completed, whether it was inserted that way
 * or changed into that status. Notifications are written through a separate full-system-access
 * context, and points of the same domain share one target. The constructor subscribes and Dispose
 * unsubscribes, so an instance keeps handling saves until it is disposed. Nothing is queued while
 * RadResponder credentials are unset. A static helper marks points left InProgress as Faulted.
 */
using Sylenix.Linq;
using Sylenix.Logging;
using Sylenix.Observable.EventArguments;
using Sylenix.Observable.EntityFramework;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.Core.Senders.RadResponder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Core.SamplePoints;

public class SamplePointMonitor : IDisposable
{
    private readonly IOptionsMonitor<RadResponderOptions> optionsAccessor;

    /// <summary>
    /// The logger is fetched from LogHelper on every access rather than cached.
    /// </summary>
    private static ILogger log => LogHelper.GetLogger<SamplePointMonitor>();

    public SamplePointMonitor(IOptionsMonitor<RadResponderOptions> optionsAccessor)
    {
        this.optionsAccessor = optionsAccessor;

        log.Debug("Initialized sample point monitor.");
        // The static event holds a reference to this instance, so without Dispose it stays alive
        // and keeps reacting to saves.
        EfObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;
    }

    public void Dispose()
    {
        EfObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;
        log.Debug("Disposed sample point monitor.");
    }

    /// <summary>
    /// Works on the caller's context: every InProgress point gets Faulted plus the localized
    /// reason, and one SaveChanges commits them all.
    /// </summary>
    public static void FaultAnyInProgressSamplePoints(CoreDbContext dbContext)
    {
        foreach (var samplePoint in dbContext.SamplePoints.Where(m => m.Status == SamplePointStatus.InProgress))
        {
            samplePoint.Status = SamplePointStatus.Faulted;
            samplePoint.FaultedReason = LocalizedText.SamplePointMonitor_SamplePointFaultedOnStartup;
        }

        dbContext.SaveChanges();
    }

    private void ObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
    {
        var options = optionsAccessor.CurrentValue;
        // Returns before inspecting the event, so completions saved while ClientId or ClientSecret
        // is empty get no notification from this handler.
        if (string.IsNullOrEmpty(options.ClientId) || string.IsNullOrEmpty(options.ClientSecret))
        {
            return;
        }

        if (e != null)
        {
            // Retrieve inserted entities from event
            var insertedRecords = e.NewItems.OfType<SamplePoint>().Where(m => m.Status == SamplePointStatus.Completed);

            // Retrive modified records from event
            var modifiedSamplePoints = e.ModifiedItems?.Where(m => m.Entity is SamplePoint).EmptyIfNull();

            // Retrieve sample points that have been completed due to a modified entity
            var completedSamplePoints = modifiedSamplePoints
                .Where(m => (m.OriginalEntity as SamplePoint).Status != SamplePointStatus.Completed && (m.Entity as SamplePoint).Status == SamplePointStatus.Completed)
                .Select(m => m.Entity as SamplePoint);

            // Concatenate insterted and modifed records
            var affectedRecords = insertedRecords.Concat(completedSamplePoints);

            // affectedRecords is a lazy query: Any enumerates it here, and
            // ProcessPendingSamplePoints enumerates it again for Count and the loop. A point going
            // from InProgress to Completed is included. One re-saved as Completed is not, so it is
            // not notified twice.
            if (affectedRecords.Any())
            {
                // Runs synchronously inside the save event, on the thread that called SaveChanges.
                ProcessPendingSamplePoints(affectedRecords);
            }
        }
    }

    /// <summary>
    /// Uses its own full-access context, separate from the one that raised the event, and catches
    /// every exception so a failure here never reaches the code that saved.
    /// </summary>
    private void ProcessPendingSamplePoints(IEnumerable<SamplePoint> samplePoints)
    {
        try
        {
            using (var context = new CoreDbContext(AuthContext.FullSystemAccess))
            {
                // Get a count of all the effected sample points
                var samplePointCount = samplePoints.Count();
                // Defensive check: the only caller shown already verified that the sequence is
                // non-empty.
                if (samplePointCount == 0)
                {
                    log.Debug("There are no sample points waiting to be processed.");
                    return;
                }

                // Log debug
                log.Debug(m => m("Attempting to process {0} sample point(s)...", samplePointCount));

                // Targets created in this batch, so points of the same domain share one target.
                var newTargets = new List<RadResponderTarget>();

                // Get recipients
                foreach (var samplePoint in samplePoints)
                {
                    // Single throws when the sensor is missing or duplicated; the catch below logs
                    // it, and because SaveChanges comes after the loop, no notification from this
                    // batch is stored.
                    var sensor = context.Sensors.Single(m => m.ID == samplePoint.SensorId);

                    // Get a the notification target
                    var notificationTarget = context.NotificationTargets
                        .FirstOrDefault(m => m.DomainId == sensor.DomainId && m is RadResponderTarget);

                    // Create a new notification target if it does not exist
                    if (notificationTarget == null)
                    {
                        // Targets added in this loop are not in the database yet, so the query
                        // above cannot find them. For example, two points in one domain with no
                        // stored target: the first creates a target, the second reuses it, and
                        // only one target is inserted.
                        var newTarget = newTargets.FirstOrDefault(m => m.DomainId == sensor.DomainId);
                        if (newTarget == null)
                        {
                            newTarget = new RadResponderTarget() { DomainId = sensor.DomainId };
                            newTargets.Add(newTarget);
                        }
                        notificationTarget = newTarget;
                    }

                    // Create a new notification record
                    var notification = new RadResponderNotification { SamplePointId = samplePoint.ID, Target = notificationTarget };
                    // A new target is not added to NotificationTargets directly; it is inserted
                    // through the notification's Target reference.
                    context.Notifications.Add(notification);
                }
                // One SaveChanges commits every notification and new target together.
                context.SaveChanges();

                // Log debug
                log.Debug(m => m("Attempted to process {0} sample point(s).", samplePointCount));
            }
        }
        catch (Exception ex)
        {
            // The error is logged and swallowed, so the affected points are left without
            // notifications.
            log.Error(m => m("An error occurred when attempting to process sample points."), ex);
        }
    }
}
