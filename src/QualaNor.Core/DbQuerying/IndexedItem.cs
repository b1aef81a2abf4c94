/*
 * Pairs a row with its zero-based page position for a diff's Added, Removed and Updated lists.
 */
namespace QualaNor.Core.DbQuerying;

public class IndexedItem<TRow>
{
    public int Index { get; init; }
    public TRow Item { get; init; }
}
