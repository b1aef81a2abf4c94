using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Client;

/// <summary>
/// Reads the client's outbound change queue, oldest change first.
/// </summary>
public interface ISyncClientOutboundQueueReader : IQueueReader<OutboundClientChangeEntry>
{
}
