/*
 * Reads a DisplayPropertyConfig and makes sure all four measurand display configs are non-null
 * afterwards. The JSON is first applied through the serializer's normal property binding. Any
 * config that is still null is then created, and the primary and secondary slots are seeded from
 * the flat PrimaryMeasurementName and SecondaryMeasurementName keys when those keys are present.
 * Writing is not handled here.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using BraviTra.Core.Models.Settings;
using QualaNor.Client.Shared.Enums;
using QualaNor.Client.Shared.Models;

namespace BraviTra.Core.Json;

public class DisplayPropertyConfigConverter : JsonConverter<DisplayPropertyConfig>
{
    private const string PRIMARY_MEASUREMENT_NAME = "PrimaryMeasurementName";
    private const string SECONDARY_MEASUREMENT_NAME = "SecondaryMeasurementName";

    public override DisplayPropertyConfig? ReadJson(JsonReader reader, Type objectType,
        DisplayPropertyConfig? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // An existing instance is filled in place rather than replaced.
        var result = existingValue ?? new DisplayPropertyConfig();

        // The JSON is buffered into a JObject so it can be read twice: once by Populate, and again
        // for the flat name keys.
        var jObject = JObject.Load(reader);

        serializer.Populate(jObject.CreateReader(), result);

        if (result.PrimaryMeasurandDisplayConfig == null)
        {
            var primaryMeasurandDisplayConfig = new MeasurandDisplayConfig();

            // The flat name properties are JsonIgnore on the model, so Populate never binds them.
            // They are looked up here only when the nested config was absent.
            if (jObject.TryGetValue(PRIMARY_MEASUREMENT_NAME, out var primaryValue))
            {
                primaryMeasurandDisplayConfig.PropertyName = primaryValue.Value<string>();
                // A primary name found this way gets AlternateMeasurements mode, while a secondary
                // name gets Normal.
                primaryMeasurandDisplayConfig.DisplayMode = MeasurandDisplayMode.AlternateMeasurements;
            }

            result.PrimaryMeasurandDisplayConfig = primaryMeasurandDisplayConfig;
        }

        if (result.SecondaryMeasurandDisplayConfig == null)
        {
            var secondaryMeasurandDisplayConfig = new MeasurandDisplayConfig();

            if (jObject.TryGetValue(SECONDARY_MEASUREMENT_NAME, out var secondaryValue))
            {
                secondaryMeasurandDisplayConfig.PropertyName = secondaryValue.Value<string>();
                secondaryMeasurandDisplayConfig.DisplayMode = MeasurandDisplayMode.Normal;
            }

            result.SecondaryMeasurandDisplayConfig = secondaryMeasurandDisplayConfig;
        }

        if (result.TertiaryMeasurandDisplayConfig == null)
        {
            result.TertiaryMeasurandDisplayConfig = new MeasurandDisplayConfig();
        }

        if (result.QuaternaryMeasurandDisplayConfig == null)
        {
            result.QuaternaryMeasurandDisplayConfig = new MeasurandDisplayConfig();
        }


        return result;
    }

    public override void WriteJson(JsonWriter writer, DisplayPropertyConfig? value, JsonSerializer serializer)
    {
        throw new NotSupportedException("Writing the json using the DisplayPropertyConfigConverter is not supported.");
    }

    public override bool CanWrite => false;
}
