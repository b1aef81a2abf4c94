using System;
using System.Linq;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.NewSyncConcept;

/// <summary>
/// The change counts of each table one side of a sync session holds for the other.
/// </summary>
public class SyncSessionSummary
{
    public SyncSessionSummary()
    {
    }

    public SyncSessionSummary(SyncSessionSummary other)
    {
        SessionId = other.SessionId;
        TableSummaries = other.TableSummaries?.ToArray();
    }

    public Guid SessionId { get; set; }

    public TableSyncSummary[] TableSummaries { get; set; } = [];

    public override string ToString() => string.Join(", ", TableSummaries.Where(m => m.TotalCount != 0));
}
