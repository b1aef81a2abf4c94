/*
 * Queue reader over the host change history entries, adding a synchronous ReadNext alongside the
 * asynchronous queue reads.
 */
using QualaNor.Modules.SyncQueueing.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Host
{
    public interface ISyncHostChangeHistoryReader : IQueueReader<HostChangeEntry>
    {
		public IReadOnlyCollection<HostChangeEntry> ReadNext(int take);
	}
}
