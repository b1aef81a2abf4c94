/*
 * Reads and writes a required time of day as a 24-hour JSON string without null handling.
 */
using Newtonsoft.Json;

namespace QualaNor.DataIntegration.Converters.Json;

public class TimeOnlyJsonConverter : JsonConverter<TimeOnly>
{
    private const string TIME_FORMAT = "HH':'mm':'ss.FFFFFFF";

    public override TimeOnly ReadJson(JsonReader reader, Type objectType, TimeOnly existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var timeAsString = (string?)reader.Value;

        // A null or malformed value makes ParseExact throw, so this property cannot be read as
        // absent.
        return TimeOnly.ParseExact(timeAsString, TIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
    }

    public override void WriteJson(JsonWriter writer, TimeOnly value, JsonSerializer serializer)
    {
        var valueString = value.ToString(TIME_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
        writer.WriteValue(valueString);
    }
}
