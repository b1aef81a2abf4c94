/*
 * Removes a set of entries from the client's outbound change queue.
 */
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.SyncQueueing.Client;

public interface ISyncClientOutboundQueueWriter
{
	void RemoveRange(IEnumerable<OutboundClientChangeEntry> syncChangeEntries);
}
