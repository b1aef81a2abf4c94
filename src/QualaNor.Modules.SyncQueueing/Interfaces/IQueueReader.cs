/*
 * Batch reader over a queue. DatabaseQueueReader's ReadNext returns what is queued now, while
 * ReadNextAsync waits until items appear or cancellation.
 */
namespace QualaNor.Modules.SyncQueueing.Interfaces;

public interface IQueueReader<TItem> where TItem : class
{
	Task<IReadOnlyCollection<TItem>> ReadNext(int take, CancellationToken cancellationToken);
	Task<IReadOnlyCollection<TItem>> ReadNextAsync(int take, CancellationToken cancellationToken);
    Task WaitForChangeToBecomeAvailable(CancellationToken cancellationToken);
}
