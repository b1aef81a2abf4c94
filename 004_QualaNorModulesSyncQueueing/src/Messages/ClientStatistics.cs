namespace QualaNor.Modules.SyncQueueing.Messages;

/// <summary>
/// Per-client counts of pending changes and unresolved failures.
/// </summary>
public class ClientStatistics
{
    public int PendingChangeCount { get; set; }
    public int UnresolvedFailureCount { get; set; }
}
