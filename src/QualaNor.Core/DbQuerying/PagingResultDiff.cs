/*
 * Holds the added, removed and updated rows found between two page snapshots, plus the new total,
 * and renders a short summary used in log output.
 */
namespace QualaNor.Core.DbQuerying;

public class PagingResultDiff<TRow>
{
    public IReadOnlyCollection<IndexedItem<TRow>> Added { get; init; } = Array.Empty<IndexedItem<TRow>>();
    public IReadOnlyCollection<IndexedItem<TRow>> Removed { get; init; } = Array.Empty<IndexedItem<TRow>>();
    public IReadOnlyCollection<IndexedItem<TRow>> Updated { get; init; } = Array.Empty<IndexedItem<TRow>>();
    public int TotalResultsCount { get; init; }

    /// <summary>
    /// Example: 2 added, 0 removed, 1 updated and 40 total gives "2 added, 1 updated, 40 total",
    /// while an empty diff gives just "40 total"; null lists count as zero.
    /// </summary>
    public override string ToString()
    {
        var addedCount = (Added?.Count ?? 0);
        var removedCount = (Removed?.Count ?? 0);
        var updatedCount = (Updated?.Count ?? 0);
        var parts = new List<string>();
        if (addedCount > 0)
        {
            parts.Add($"{addedCount} added");
        }

        if (removedCount > 0)
        {
            parts.Add($"{removedCount} removed");
        }

        if (updatedCount > 0)
        {
            parts.Add($"{updatedCount} updated");
        }

        var summary = string.Join(", ", parts);
        if (!string.IsNullOrEmpty(summary))
        {
            summary += ", ";
        }

        summary += $"{TotalResultsCount} total";
        return summary;
    }
}
