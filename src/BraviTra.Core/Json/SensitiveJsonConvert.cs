/*
 * Wraps JsonConvert.SerializeObject so that every overload serializes with SensitiveDataResolver,
 * which masks marked properties. StringValueProvider supplies the placeholder for each such
 * property. One static settings object is shared by all calls, so the overloads that take
 * converters assign them to the result of JsonHelper.JsonCopy, not to the static instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using BraviTra.Core.Helpers;

namespace BraviTra.Core.Json;

public static class SensitiveJsonConvert
{
    private static readonly JsonSerializerSettings sensitiveSerializerSettings = new()
    {
        ContractResolver = new SensitiveDataResolver()
    };

    public static string SerializeObject(object value)
    {
        return JsonConvert.SerializeObject(value, sensitiveSerializerSettings);
    }

    public static string SerializeObject(object value, Formatting formatting)
    {
        return JsonConvert.SerializeObject(value, null, formatting, sensitiveSerializerSettings);
    }

    public static string SerializeObject(object value, Formatting formatting, params JsonConverter[] converters)
    { 
        var settings = JsonHelper.JsonCopy(sensitiveSerializerSettings);

        // A null or empty converter array leaves the settings' converters as they were. A
        // non-empty array replaces that list rather than adding to it.
        if (converters is { Length: > 0 })
        {
            settings.Converters = converters;
        }

        return JsonConvert.SerializeObject(value, null, formatting, settings);
    }

    public static string SerializeObject(object value, params JsonConverter[] converters)
    {
        var settings = JsonHelper.JsonCopy(sensitiveSerializerSettings);

        if (converters is { Length: > 0 })
        {
            settings.Converters = converters;
        }

        return JsonConvert.SerializeObject(value, null, settings);
    }

    public static string SerializeObject(object? value, Type? type, Formatting formatting)
    {
        return JsonConvert.SerializeObject(value, type, formatting, sensitiveSerializerSettings);
    }
    
    public static string SerializeObject(object? value, Type type)
    {
        return JsonConvert.SerializeObject(value, type, sensitiveSerializerSettings);
    }
}

/// <summary>
/// Returns the value given at construction whatever the target is. SetValue throws, so this
/// provider serves writing JSON only.
/// </summary>
public class StringValueProvider : IValueProvider
{
    private readonly string? _value;

    public StringValueProvider(string? value)
    {
        _value = value;
    }

    public void SetValue(object target, object? value)
    {
        throw new NotSupportedException();
    }

    public object? GetValue(object target)
    {
        return _value;
    }
}
