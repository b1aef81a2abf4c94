namespace QualaNor.Module.Sync.Options;

/// <summary>
/// How the sync failure purger runs: failures older than Cutoff go first, then the oldest beyond
/// MaxFailuresToKeep, BatchSize rows per save, at least every PurgeInterval.
/// </summary>
public class SyncFailurePurgerOptions
{
    public int BatchSize { get; set; } = 100;

    public TimeSpan PurgeInterval { get; set; } = TimeSpan.FromHours(1);

    public TimeSpan Cutoff { get; set; } = TimeSpan.FromDays(30);

    public int MaxFailuresToKeep { get; set; } = 1000;
}
