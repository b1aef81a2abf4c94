namespace Sylenix.Json;

using Newtonsoft.Json;

/// <summary>
/// Deep copies an object by writing it to JSON and reading it back as its runtime type.
/// References that loop back are left out of the copy.
/// </summary>
public static class JsonCopier
{
    private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
    {
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
    };

    public static T Copy<T>(T value)
    {
        if (value == null)
            return default;

        var json = JsonConvert.SerializeObject(value, settings);
        return (T)JsonConvert.DeserializeObject(json, value.GetType(), settings);
    }
}
