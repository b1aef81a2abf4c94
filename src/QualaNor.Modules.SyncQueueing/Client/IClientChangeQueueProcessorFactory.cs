/*
 * Creates a queue processor bound to one sync configuration.
 */
using QualaNor.Core.Sync.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Client;

public interface IClientChangeQueueProcessorFactory
{
	IQueueProcessor Invoke(ISyncConfig syncConfig);
}
