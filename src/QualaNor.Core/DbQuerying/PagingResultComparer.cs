namespace QualaNor.Core.DbQuerying;

/// <summary>
///     Helper methods for <see cref="PagingResult{TRow}" />.
/// </summary>
public static class PagingResultComparer
{
    /// <summary>
    ///     Compares the differences between two sets.
    /// </summary>
    /// <remarks>
    ///     The diff follows an algorithm similar to that used for comparing two inputs for a 'diff' tool.
    ///     If an unmodified item's index differs, it will not be treated as an item that was removed and then added.
    ///     If an unmodified item's index differ, but were otherwise changed, it will be treated as an update.
    ///     All other changes are treated as additions or removals, which are agnostic of the item's actual index.
    /// </remarks>
    public static PagingResultDiff<TRow> GetDiff<TRow>(PagingResult<TRow> oldPage, PagingResult<TRow> newPage)
    {
        ArgumentNullException.ThrowIfNull(oldPage, nameof(oldPage));
        ArgumentNullException.ThrowIfNull(newPage, nameof(newPage));

        var oldItems = oldPage.Items.ToArray();
        var newItems = newPage.Items.ToArray();
        // For example, 3 old rows and 4 new rows make a 4 by 5 table, whose extra last row and
        // column stay zero.
        var x = oldItems.Length;
        var y = newItems.Length;
        var lengths = new int[x + 1, y + 1];

        // Longest common subsequence by JSON: lengths[i, j] is the LCS length of old rows from i
        // and new rows from j.
        for (var i = x - 1; i >= 0; i--)
        for (var j = y - 1; j >= 0; j--)
            lengths[i, j] = oldItems[i].RowJson == newItems[j].RowJson
                ? lengths[i + 1, j + 1] + 1
                : Math.Max(lengths[i + 1, j], lengths[i, j + 1]);

        var added = new List<IndexedItem<TRow>>();
        var removed = new List<IndexedItem<TRow>>();
        var oldIndex = 0;
        var newIndex = 0;

        while (oldIndex < x && newIndex < y)
        {
            if (oldItems[oldIndex].RowJson == newItems[newIndex].RowJson)
            {
                oldIndex++;
                newIndex++;
            }
            else if (lengths[oldIndex + 1, newIndex] >= lengths[oldIndex, newIndex + 1])
            {
                removed.Add(new IndexedItem<TRow>
                {
                    Index = oldIndex,
                    Item = oldItems[oldIndex].Row
                });
                oldIndex++;
            }
            else
            {
                added.Add(new IndexedItem<TRow>
                {
                    Index = newIndex,
                    Item = newItems[newIndex].Row
                });
                newIndex++;
            }
        }

        // Rows left over once one side runs out are pure removals or additions.
        while (oldIndex < x)
        {
            removed.Add(new IndexedItem<TRow>
            {
                Index = oldIndex,
                Item = oldItems[oldIndex].Row
            });
            oldIndex++;
        }

        while (newIndex < y)
        {
            added.Add(new IndexedItem<TRow>
            {
                Index = newIndex,
                Item = newItems[newIndex].Row
            });
            newIndex++;
        }

        // Because the diff is based on JSON strings, we don't really know if an item was updated,
        // or if it was removed and then added at a different index.
        // Let's check if an item was added and removed at the same index, to see if we can classify
        // it as an update instead.
        var updated = new List<IndexedItem<TRow>>();
        // Indexes are unique within each list because each index is taken from one pass over its
        // array.
        var addedAtIndex = added.ToDictionary(a => a.Index);
        var removedAtIndex = removed.ToDictionary(r => r.Index);
        // A removal and an addition at the same index become one update carrying the new row. For
        // example, old [A,B,C] and new [A,X,C] give an update at 1.
        foreach (var index in addedAtIndex.Keys.Intersect(removedAtIndex.Keys))
        {
            updated.Add(new IndexedItem<TRow>
            {
                Index = index,
                Item = addedAtIndex[index].Item
            });
        }

        added.RemoveAll(a => updated.Any(u => u.Index == a.Index));
        removed.RemoveAll(r => updated.Any(u => u.Index == r.Index));

        return new PagingResultDiff<TRow>
        {
            Added = added,
            Removed = removed,
            Updated = updated,
            TotalResultsCount = newPage.TotalResultsCount
        };
    }
}
