/*
 * Snapshot of a page that numbers its rows and keeps their JSON. It equals another snapshot when
 * both hold the same total and identical row JSON in the same order.
 */
using QualaNor.Modules.Paging;

namespace QualaNor.Core.DbQuerying;

/// <summary>
///     Simplified version of <see cref="PagingResponse{TRow}" />
/// </summary>
public class PagingResult<TRow>
{
    /// <summary>
    /// Index is the row's position within this page, starting at 0, not its position in the full
    /// result set.
    /// </summary>
    public PagingResult(PagingResponse<TRow> pagingResponse)
    {
        Items = pagingResponse.Items
            .Select((item, index) => new ItemEntry<TRow>(index, item))
            .ToArray();
        TotalResultsCount = pagingResponse.TotalResultsCount;
    }

    public IReadOnlyCollection<ItemEntry<TRow>> Items { get; }
    public int TotalResultsCount { get; }

    public override bool Equals(object obj)
    {
        if (obj is not PagingResult<TRow> other)
        {
            return false;
        }

        if (TotalResultsCount != other.TotalResultsCount)
        {
            return false;
        }

        if (Items.Count != other.Items.Count)
        {
            return false;
        }

        // Row JSON is compared ordinally and in order, so the same rows in a different order count
        // as a change.
        var itemsJson = Items.Select(tuple => tuple.RowJson);
        var otherItemsJson = other.Items.Select(tuple => tuple.RowJson);
        var equal = itemsJson.SequenceEqual(otherItemsJson, StringComparer.Ordinal);
        return equal;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Items, TotalResultsCount);
    }
}
