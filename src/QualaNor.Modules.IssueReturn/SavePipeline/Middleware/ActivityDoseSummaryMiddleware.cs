/*
 * Applies pending activity dose summary adjustments before the save goes on, each under a
 * per-activity async lock that is held until the rest of the save finishes. Distinct activity ids
 * are sorted and locked one by one, and an activity's adjustments go into ActivityDoseSummaries
 * once its lock is taken. Change detection is paused during the updates and run once after.
 */
using Sylenix.CS.Universal.Classes.Async;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.CS.Universal.Extensions;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.Database.SavePipeline;
using QualaNor.Core.Database.SavePipeline.Middleware.Interfaces;
using QualaNor.Modules.IssueReturn.Extensions;

namespace QualaNor.Modules.IssueReturn.SavePipeline.Middleware;

public class ActivityDoseSummaryMiddleware : ISaveChangesMiddleware
{
    /// <summary>
    /// Private and static, so every instance in the process shares one lock per activity id;
    /// entries are created on first use and never removed here.
    /// </summary>
    private static readonly ThreadSafeDictionary<Guid, AsyncLock> ACTIVITY_LOCKS = [];

    public MiddlewareOptions Options { get; } = new();

    public async ValueTask<int> InvokeAsync(
        SaveChangesContext saveChangesContext,
        SaveChangesDelegate next,
        CancellationToken cancellationToken)
    {
        if (!this.Options.IsEnabled)
        {
            return await next(cancellationToken).ConfigureAwait(false);
        }

        if (saveChangesContext.DbContext is not CoreDbContext coreDbContext)
        {
            return await next(cancellationToken).ConfigureAwait(false);
        }

        var activityDoseSummaryAdjustments = coreDbContext.GetActivityDoseSummaryAdjustments();
        // Example: adjustments for activities B, A, B give [B, A], which sorting turns into [A,
        // B].
        var activityIds = activityDoseSummaryAdjustments
            .Select(a => a.ActivityId)
            .Distinct()
            .ToArray();

        if (activityIds.Length == 0)
        {
            return await next(cancellationToken).ConfigureAwait(false);
        }

        // Sort the array to match lock acquisition
        Array.Sort(activityIds);

        // Acquire locks
        var releasers = new List<IDisposable>(activityIds.Length);
        // Locks are added to releasers as they are taken, so if cancellation or an update throws
        // midway, the finally releases only the locks actually held.
        try
        {
            // Disable auto-detect changes for performance
            bool originalValue = coreDbContext.ChangeTracker.AutoDetectChangesEnabled;
            try
            {
                coreDbContext.ChangeTracker.AutoDetectChangesEnabled = false;

                foreach (var activityId in activityIds)
                {
                    var asyncLock = ACTIVITY_LOCKS.GetOrAdd(activityId!.Value, _ => new AsyncLock());
                    releasers.Add(await asyncLock.LockAsync(cancellationToken).ConfigureAwait(false));

                    // Update the dose summary now that we are inside the lock
                    var filteredAdjustments = activityDoseSummaryAdjustments.Where(m => m.ActivityId == activityId);
                    coreDbContext.ActivityDoseSummaries.UpdateDoseSummaries(filteredAdjustments);
                }

                // Manually trigger metadata update in a single pass
                coreDbContext.ChangeTracker.DetectChanges();
            }
            finally
            {
                coreDbContext.ChangeTracker.AutoDetectChangesEnabled = originalValue;
            }

            // Next runs with the locks still held, so no other save in this process can adjust
            // these activities' summaries until this one is written.
            return await next(cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            for (int i = releasers.Count - 1; i >= 0; i--)
            {
                releasers[i].Dispose();
            }
        }
    }
}
