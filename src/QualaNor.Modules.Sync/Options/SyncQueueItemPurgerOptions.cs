namespace QualaNor.Module.Sync.Options;

/// <summary>
/// How many sync queue items the purger removes per save.
/// </summary>
public class SyncQueueItemPurgerOptions
{
    public int BatchSize { get; set; } = 100;
}
