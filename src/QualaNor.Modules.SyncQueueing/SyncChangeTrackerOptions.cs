/*
 * Settings the sync middleware passes to every tracker it creates.
 */
namespace QualaNor.Modules.SyncQueueing;

public class SyncChangeTrackerOptions
{
    public Guid? SyncClientOriginatorId { get; set; }

    public bool AutoDetectChangesEnabled { get; set; } = true;
}
