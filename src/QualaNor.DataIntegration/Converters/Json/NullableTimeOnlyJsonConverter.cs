/*
 * Reads and writes an optional time of day as a 24-hour JSON string, returning null for a null or
 * empty token.
 */
using Newtonsoft.Json;

namespace QualaNor.DataIntegration.Converters.Json;

public class NullableTimeOnlyJsonConverter : JsonConverter<TimeOnly?>
{
    /// <summary>
    /// With the F specifiers, trailing zero fractions are dropped, so 14:05:00 writes "14:05:00"
    /// and half a second later writes "14:05:00.5".
    /// </summary>
    private const string TIME_FORMAT = "HH':'mm':'ss.FFFFFFF";

    public override TimeOnly? ReadJson(JsonReader reader, Type objectType, TimeOnly? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var timeAsString = (string?)reader.Value;

        // An empty string is treated like null rather than parsed.
        if (!String.IsNullOrEmpty(timeAsString))
        {
            return TimeOnly.ParseExact(timeAsString, TIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
        }

        return null;
    }

    public override void WriteJson(JsonWriter writer, TimeOnly? value, JsonSerializer serializer)
    {
        var valueString = value.HasValue ? value.Value.ToString(TIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture) : null;
        writer.WriteValue(valueString);
    }
}
