/*
 * Flags enum. Running is zero, meaning no pause or wait flag is set.
 */
namespace QualaNor.Modules.SyncQueueing.Client;

[Flags]
public enum SyncProcessState
{
	Running = 0,
	PausedByHost = 1 << 0,
	WaitingForFullSyncClientQueueToBeBuilt = 1 << 1,
	WaitingForFullSyncHostQueueToBeBuilt = 1 << 2
}
