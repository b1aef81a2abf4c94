/*
 * Applies pending user dose period adjustments before the save goes on, each under a per-user
 * async lock that is held until the rest of the save finishes. Distinct user ids are sorted and
 * locked one by one, and a user's adjustments go into DosePeriodSummaries once that lock is taken.
 * Change detection is paused during the updates, run once after, and then set back to its original
 * value.
 */
using System;
using System.Collections.Generic;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.CS.Universal.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Core.Database;
using QualaNor.Core.Database.SavePipeline.Middleware.Interfaces;
using QualaNor.Modules.IssueReturn.Extensions;
using Sylenix.CS.Universal.Classes.Async;
using QualaNor.Core.Database.SavePipeline;

namespace QualaNor.Modules.IssueReturn.SavePipeline.Middleware;

public sealed class DoseSummaryMiddleware : ISaveChangesMiddleware
{
    /// <summary>
    /// Static, so all instances share one lock per user id, kept apart from the activity locks;
    /// entries are created on first use and never removed here.
    /// </summary>
    private static readonly ThreadSafeDictionary<Guid, AsyncLock> USER_LOCKS = [];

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

        var doseSummaryAdjustments = coreDbContext.GetUserDoseSummaryAdjustments();
        var userIds = doseSummaryAdjustments
            .Select(e => e.UserId)
            .Distinct()
            .ToArray();

        // With no adjustments the save passes straight through and no lock is taken.
        if (userIds.Length == 0)
        {
            return await next(cancellationToken).ConfigureAwait(false);
        }

        // Sort the array to match lock acquisition
        Array.Sort(userIds);

        // Acquire locks
        var releasers = new List<IDisposable>(userIds.Length);
        try
        {
            // Disable auto-detect changes for performance
            bool originalValue = coreDbContext.ChangeTracker.AutoDetectChangesEnabled;
            try
            {
                coreDbContext.ChangeTracker.AutoDetectChangesEnabled = false;

                // Sorted order means two saves that both need users A and B lock A first, so
                // neither holds B while waiting on A.
                foreach (var userId in userIds)
                {
                    var asyncLock = USER_LOCKS.GetOrAdd(userId!.Value, _ => new AsyncLock());
                    releasers.Add(await asyncLock.LockAsync(cancellationToken).ConfigureAwait(false));

                    // Update the dose summary now that we are inside the lock
                    var filteredAdjustments = doseSummaryAdjustments.Where(m => m.UserId == userId);
                    coreDbContext.DosePeriodSummaries.UpdateDoseSummaries(filteredAdjustments);
                }

                // Manually trigger metadata update in a single pass
                coreDbContext.ChangeTracker.DetectChanges();
            }
            finally
            {
                coreDbContext.ChangeTracker.AutoDetectChangesEnabled = originalValue;
            }

            return await next(cancellationToken).ConfigureAwait(false);
        }
        finally
        {
            // Release runs in reverse acquisition order, after next has returned or thrown.
            for (int i = releasers.Count - 1; i >= 0; i--)
            {
                releasers[i].Dispose();
            }
        }
    }
}
