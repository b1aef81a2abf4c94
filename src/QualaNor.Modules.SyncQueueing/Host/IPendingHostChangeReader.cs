/*
 * Queue reader of pending host change entries with a synchronous batch read.
 */
using QualaNor.Modules.SyncQueueing.Interfaces;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.SyncQueueing.Host;

public interface IPendingHostChangeReader : IQueueReader<SyncChangeEntryBase>
{
    IReadOnlyCollection<SyncChangeEntryBase> ReadNext(int take);
}
