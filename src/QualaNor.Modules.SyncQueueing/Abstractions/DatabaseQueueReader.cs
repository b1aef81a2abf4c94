/*
 * Reads the next batch of queue items from the database and, when there are none, waits for the
 * static SavedChanges event to report a new or modified TSource entity before reading again. The
 * abstract synchronous ReadNext does the query, and the token overload only wraps its result in a
 * completed task. ReadNextAsync subscribes to the event before its first read, so a save landing
 * between that read and the wait still wakes it. It unsubscribes in finally.
 */
using System.Diagnostics;
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework;
using Microsoft.Extensions.Logging;
using QualaNor.Modules.SyncQueueing.Interfaces;
using Sylenix.Observable.EventArguments;

namespace QualaNor.Modules.SyncQueueing.Abstractions;

public abstract class DatabaseQueueReader<TSource, TResult> : IQueueReader<TResult>
	where TResult : class
{
	private ILogger log => LogHelper.GetLogger(GetType());

	protected abstract IReadOnlyCollection<TResult> ReadNext(int take);

	public Task<IReadOnlyCollection<TResult>> ReadNext(int take, CancellationToken cancellationToken)
	{
        var result = ReadNext(take);
        return Task.FromResult(result);
    }

	public async Task<IReadOnlyCollection<TResult>> ReadNextAsync(int take, CancellationToken cancellationToken)
	{
		var stopwatch = Stopwatch.StartNew();
		log.Trace("Reading next change from queue...");

        // RunContinuationsAsynchronously keeps the awaiting code from running inline on the thread
        // that raised SavedChanges.
        var tcs = new TaskCompletionSource<IReadOnlyCollection<TResult>>(TaskCreationOptions.RunContinuationsAsynchronously);

		void SavedChangesHandler(object? sender, SavedChangesEventArgs args)
		{
            // A save that touches TSource entities but yields no queue items leaves the task
            // pending, so the wait goes on.
            if (args.NewItems is not null && args.NewItems.OfType<TSource>().Any()
                || args.ModifiedItems is not null && args.ModifiedItems.Where(m => m.Entity is TSource).Any())
            {
                var items = ReadNext(take);
                if (items is not null && items.Count > 0)
                {
                    tcs.TrySetResult(items);
                }
            }
        }

    IReadOnlyCollection<TResult> result;

    try
    {
        // Subscribing before the first read closes the gap in which a save could be missed.
        EfObservableDbTracker.SavedChanges += SavedChangesHandler;

        result = ReadNext(take);
        if (result is null || result.Count == 0)
        {
            // Cancellation completes the wait with null rather than throwing, so callers can get
            // null back.
            using var r = cancellationToken.Register(() => tcs.TrySetResult(null!));
            result = (await tcs.Task.ConfigureAwait(false))!;
        }
    }
    finally
    {
        EfObservableDbTracker.SavedChanges -= SavedChangesHandler;
    }

    log.Trace(m => m("Read next change from queue in {0:0.00}ms.", stopwatch.Elapsed.TotalMilliseconds));
		return result;
	}

	public async Task WaitForChangeToBecomeAvailable(CancellationToken cancellationToken)
	{
		// A single-item read serves only as a wait; the item read is discarded.
		await ReadNextAsync(1, cancellationToken).ConfigureAwait(false);
	}
}
