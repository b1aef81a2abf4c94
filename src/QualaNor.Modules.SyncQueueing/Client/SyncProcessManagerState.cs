/*
 * States of a sync process manager: none, running, stopped, completed or faulted.
 */
namespace QualaNor.Modules.SyncQueueing.Client;

public enum SyncProcessManagerState
{
	None,
	Running,
	Stopped,
	Completed,
	Faulted
}
