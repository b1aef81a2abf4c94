/*
 * Carries a host change number and whether it came from the full-sync queue.
 */
namespace QualaNor.Modules.SyncQueueing.Host;

public class ChangeAcknowledgement
{
    public bool IsFullSyncEntry { get; set; }

    public long HostChangeNo { get; set; }
}
