/*
 * Turns an object into URL-encoded form content by serializing it to a JSON object and flattening
 * that into key/value pairs with ToKeyValue. The shared default settings add type names to objects
 * and register converters that choose the concrete class for custom field values and definitions.
 * Both constructors pass the flattened pairs to the base form content, and a null value gives an
 * empty form.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BraviTra.Core.ViewModels.Server.CustomFields;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Sylenix.Linq;

namespace BraviTra.Core.Net;

/// <summary>
/// Content using json and URL encoding.
/// Used to allow use of strings in a URL and be serialized by JSON on the server side.
/// </summary>
public class JsonUrlEncodedContent : FormUrlEncodedContent
{
    /// <summary>
    /// Runs once before the type is first used, so DefaultSerializerSettings is set before the
    /// one-argument constructor reads it.
    /// </summary>
    static JsonUrlEncodedContent()
    {
        DefaultSerializerSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Objects,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            Culture = CultureInfo.InvariantCulture,
            Converters =
            [
                new JsonDerivedTypeConverter<CustomFieldValue>(typeof(BooleanFieldValue), typeof(DateOnlyFieldValue), typeof(TextFieldValue),typeof(OptionFieldValue)),
                new JsonDerivedTypeConverter<CustomFieldDefinition>(typeof(BooleanFieldDefinition), typeof(DateOnlyFieldDefinition), typeof(TextFieldDefinition),typeof(OptionFieldDefinition)),
            ]
        };
    }

    public static JsonSerializerSettings DefaultSerializerSettings { get; set; }
    public object Value { get; }
    public JsonUrlEncodedContent(object value) : this(value, DefaultSerializerSettings) { }

    public JsonUrlEncodedContent(object value, JsonSerializerSettings settings)
        : base(ToNameValueCollection(value, settings)
                   ?? Enumerable.Empty<KeyValuePair<string, string>>()
              )
    {
        Value = value;
        // Tags the content with the invariant culture's two-letter name, matching the invariant
        // Culture in the default settings.
        Headers.ContentLanguage.Add(CultureInfo.InvariantCulture.TwoLetterISOLanguageName);
    }

    internal static IEnumerable<KeyValuePair<string, string>> ToNameValueCollection(
        object value,
        JsonSerializerSettings settings
    )
    {
        // Stays null when value is null, and the constructor then uses an empty sequence instead.
        IEnumerable<KeyValuePair<string, string>> ret = null;
        if (value != null)
        {
            var serializer = JsonSerializer.Create(settings);
            ret = JObject
                      .FromObject(value, serializer)
                      .ToKeyValue();
            // Rejects the form if any value holds a null character and names the first such key;
            // this Any overload with an out parameter is a Sylenix.Linq extension.
            if (ret.Any(m => m.Value != null && m.Value.Contains('\0'),
                        out var kv
                  )
               )
            {
                throw new NotSupportedException("Form data cannot include null characters." +
                    " Value for '" + kv.Key +
                    "' contains a null character."
                );
            }
        }
        return ret;
    }
}
