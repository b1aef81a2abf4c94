using QualaNor.Modules.SyncQueueing.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Client;

/// <summary>
/// Reads the client's outbound change queue grouped by entity.
/// </summary>
public interface ISyncClientOutboundQueueGroupReader : IQueueReader<ClientChangeEntryGroup>
{
}
