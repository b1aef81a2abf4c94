/*
 * Reads OutboundQueueItems one at a time through ReadNext or as an array through ReadNextBatch
 * with a maxItems count. WaitToReadAsync completes with a bool, and each method takes a
 * CancellationToken.
 */
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers;

public interface ITableStorageQueueReader
{
    Task<OutboundQueueItem> ReadNext(CancellationToken cancellationToken);
    Task<OutboundQueueItem[]> ReadNextBatch(int maxItems, CancellationToken cancellationToken);
    Task<bool> WaitToReadAsync(CancellationToken cancellationToken);
}
