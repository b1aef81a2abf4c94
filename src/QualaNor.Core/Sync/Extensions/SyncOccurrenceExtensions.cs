using Sylenix.CS.Universal.Classes;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;
using QualaNor.Core.DbModels;

namespace QualaNor.Core.Sync.Extensions;

public static class SyncOccurrenceExtensions
{
    /// <summary>
    /// Gets the most recent sync sync occurrence.
    /// </summary>
    /// <param name="syncOccurrences">The sync occurrences.</param>
    /// <param name="predicate">The predicate.</param>
    /// <returns>The most recent.</returns>
    public static SyncOccurrence GetMostRecent(
        this IEnumerable<SyncOccurrence> syncOccurrences,
        Func<SyncOccurrence, bool>? predicate = null
    )
    {
        var collection = syncOccurrences.AsEnumerable();

        if (predicate is not null)
        {
            collection = collection.Where(predicate);
        }

        // Orders by client time so LastOrDefault yields the latest match; for equal timestamps the
        // stable sort keeps input order, so the later one in the input wins.
        collection = collection.OrderBy(m => m.ClientTimestamp);

        // Returns null when the input is empty or nothing matches, despite the non-nullable return
        // type.
        var mostRecent = collection.LastOrDefault();

        return mostRecent;
    }

    /// <summary>
    /// Gets the most recent completed.
    /// </summary>
    /// <param name="syncOccurrences">The sync occurrences.</param>
    /// <returns>SyncOccurrence.</returns>
    public static SyncOccurrence GetMostRecentCompleted(this IEnumerable<SyncOccurrence> syncOccurrences)
    {
        // Partial runs count as completed, so a run that synced only some tables still counts as
        // the last completed one.
        return syncOccurrences.GetMostRecent(m => m.SyncState is SyncState.RanToCompletion or SyncState.Partial);
    }

    /// <summary>
    /// Gets the most recent running.
    /// </summary>
    /// <param name="syncOccurrences">The sync occurrences.</param>
    /// <returns>SyncOccurrence.</returns>
    public static SyncOccurrence GetMostRecentRunning(this IEnumerable<SyncOccurrence> syncOccurrences)
    {
        return syncOccurrences.GetMostRecent(m => m.SyncState == SyncState.Running);
    }

    /// <summary>
    /// Gets the time until next sync.
    /// </summary>
    /// <param name="syncOccurrence">The sync occurrence.</param>
    /// <param name="syncInterval">The sync interval.</param>
    /// <returns>TimeSpan.</returns>
    /// <exception cref="System.ArgumentNullException">syncOccurrence</exception>
    public static TimeSpan GetTimeUntilNextSync(this SyncOccurrence syncOccurrence, TimeSpan syncInterval)
    {
        if (syncOccurrence is null)
        {
            throw new ArgumentNullException(nameof(syncOccurrence));
        }

        var startedAt = syncOccurrence.ClientTimestamp;
        // The next run is due one interval after the previous run's client timestamp. If it
        // started at 10:00 with a 15-minute interval, the next run is due at 10:15.
        var nextRunTime = startedAt.Add(syncInterval);

        var timeUntilNextSync = nextRunTime - DateTimeOffsetProvider.Current.UtcNow;
        // A run that is already overdue gives zero rather than a negative span. At 10:20 the raw
        // result is -5 minutes, so this returns zero.
        var timeUntilNextSyncClamped = MathUtilities.Max(timeUntilNextSync, TimeSpan.Zero);

        return timeUntilNextSyncClamped;
    }

    /// <summary>
    /// Waits the until synchronise completed.
    /// </summary>
    /// <param name="syncOccurrence">The sync occurrence.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    public static async Task WaitUntilCompleted(this SyncOccurrence syncOccurrence, CancellationToken cancellationToken)
    {
        // The task is completed by whichever comes first: a save that ends the run, the state
        // check below, or cancellation. The Try* calls make the later ones harmless.
        var tcs = new TaskCompletionSource<object?>();
        void savedChangesHandler(object? sender, SavedChangesEventArgs e)
        {
            // Only a saved entity with the same ID whose state has left Running ends the wait.
            // Saves of other occurrences, or of this one still running, are ignored.
            var isCompleted = e?.ModifiedItems
                ?.Select(m => m.Entity)
                .OfType<SyncOccurrence>()
                .Any(m => m.ID == syncOccurrence.ID && m.SyncState != SyncState.Running);

            if (isCompleted == true)
            {
                tcs.TrySetResult(null);
            }
        }

        using (cancellationToken.Register(() => tcs.TrySetCanceled()))
        {
            try
            {
                // The handler is subscribed before the state is checked, so a save that ends the
                // run between the check and the await is still caught.
                ObservableDbTracker.SavedChanges += savedChangesHandler;

                // If the occurrence is already finished there may be no further save, so the wait
                // ends here at once.
                if (syncOccurrence.SyncState != SyncState.Running)
                {
                    tcs.TrySetResult(null);
                }

                await tcs.Task.ConfigureAwait(false);
            }
            finally
            {
                // Unsubscribing in finally keeps the static event from holding this handler after
                // completion, cancellation or an exception.
                ObservableDbTracker.SavedChanges -= savedChangesHandler;
            }
        }
    }
}
