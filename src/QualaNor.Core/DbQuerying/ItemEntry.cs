using Newtonsoft.Json;

namespace QualaNor.Core.DbQuerying;

/// <summary>
///     An element belonging to a set, including its zero-based index within the set.
/// </summary>
public readonly struct ItemEntry<TRow>
{
    public ItemEntry(int index, TRow row)
    {
        Index = index;
        Row = row;

        // Serialised once here so that equality and the diff compare strings rather than
        // reserialising rows.
        RowJson = JsonSerialize(row);
    }

    public int Index { get; }
    public TRow Row { get; }
    public string RowJson { get; }

    private static string JsonSerialize(object obj)
    {
        var formatting = Formatting.None;
        var json = JsonConvert.SerializeObject(obj, formatting);
        return json;
    }
}
