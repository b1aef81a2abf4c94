/*
 * Lifecycle states of a sync client, from starting through started and stopped to faulted.
 */
namespace QualaNor.Modules.SyncQueueing.Client;

public enum SyncClientState
{
	Starting,
	Started,
	Stopped,
	Faulted
}
