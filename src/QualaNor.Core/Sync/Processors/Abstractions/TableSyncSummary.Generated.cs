/*
 * Holds per-processor change counts for a sync window, as built by CountChanges, plus a settable
 * ProcessedCount.
 */
using System.Text.Json.Serialization;

namespace QualaNor.Core.Sync.Processors.Abstractions;

public class TableSyncSummary
{
	public string SyncProcessorFullName { get; set; }
	public string EntityClrTypeFullName { get; set; }
	public int AddedCount { get; set; }
	public int ModifiedCount { get; set; }
	public int DeletedCount { get; set; }
    /// <summary>
    /// Computed on each read, and ProcessedCount is not included.
    /// </summary>
    public int TotalCount => AddedCount + ModifiedCount + DeletedCount;
    public int ProcessedCount { get; set; }

	public override string ToString()
	{
		// Example: 2 added, 1 modified and 0 deleted prints "Name (+2 Δ1 -0)".
		return $"{SyncProcessorFullName} (+{AddedCount} Δ{ModifiedCount} -{DeletedCount})";
	}

	public override bool Equals(object obj)
	{
		// Equality ignores EntityClrTypeFullName and ProcessedCount, and GetHashCode combines the
		// same four fields so equal summaries hash alike.
		return obj is TableSyncSummary summary &&
			   SyncProcessorFullName == summary.SyncProcessorFullName &&
			   AddedCount == summary.AddedCount &&
			   ModifiedCount == summary.ModifiedCount &&
			   DeletedCount == summary.DeletedCount;
	}

	public override int GetHashCode()
	{
		return System.HashCode.Combine(SyncProcessorFullName, AddedCount, ModifiedCount, DeletedCount);
	}
}
