/*
 * Queue reader of host full-sync change entries that adds a synchronous ReadNext.
 */
using QualaNor.Modules.SyncQueueing.Interfaces;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.SyncQueueing.Host
{
    public interface IFullSyncHostChangeHistoryReader : IQueueReader<HostFullSyncChangeEntry>
    {
		public IReadOnlyCollection<HostFullSyncChangeEntry> ReadNext(int take);
	}
}
