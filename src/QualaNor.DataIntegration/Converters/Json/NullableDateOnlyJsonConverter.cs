/*
 * Reads and writes an optional calendar date as a JSON string in fixed year-month-day form, using
 * invariant culture both ways.
 */
using Newtonsoft.Json;

namespace QualaNor.DataIntegration.Converters.Json;

public class NullableDateOnlyJsonConverter : JsonConverter<DateOnly?>
{
    private const string DATE_FORMAT = "yyyy'-'MM'-'dd";

    public override DateOnly? ReadJson(JsonReader reader, Type objectType, DateOnly? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // A token whose value is not a string, such as a number, fails this cast.
        var dateString = (string?)reader.Value;

        // A null or empty string yields null instead of a parse error.
        if (!String.IsNullOrEmpty(dateString))
        {
            // Four-digit year and two-digit month and day are required, so a single-digit month
            // throws.
            return DateOnly.ParseExact(dateString, DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
        }

        return null;
    }

    public override void WriteJson(JsonWriter writer, DateOnly? value, JsonSerializer serializer)
    {
        var valueString = value.HasValue ? value.Value.ToString(DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture) : null;
        writer.WriteValue(valueString);
    }
}
