/*
 * Reports whether this instance acts as a sync client or a host.
 */
namespace QualaNor.Modules.SyncQueueing.Interfaces;

public interface ISyncRoleReader
{
	bool IsClient();
	bool IsHost();
}
