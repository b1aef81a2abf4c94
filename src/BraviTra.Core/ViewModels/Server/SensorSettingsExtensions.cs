/*
 * Looks up warning and alarm threshold values in a settings object by reflection. The two public
 * methods differ only in the alarm level they pass to a shared private search.
 */
using System.Reflection;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Classes;
using Sylenix.Reflection;

namespace BraviTra.Core.ViewModels.Server;

public static class SensorSettingsExtensions
{
    private enum AlarmLevel
    {
        Warning,
        Alarm
    }

    public static bool TryGetWarningThresholdValue(this SensorSettings activityThresholds,
        MeasurementPropertyInfo displayProperty,
        out object thresholdValue) => TryGetThresholdValue(activityThresholds, AlarmLevel.Warning, displayProperty, out thresholdValue);

    public static bool TryGetAlarmThresholdValue(this SensorSettings activityThresholds,
        MeasurementPropertyInfo displayProperty,
        out object thresholdValue) => TryGetThresholdValue(activityThresholds, AlarmLevel.Alarm, displayProperty, out thresholdValue);

    /// <summary>
    /// Gets every public property of the runtime settings type and pairs it with its
    /// ThresholdPropertyAttribute. It keeps those whose attribute, read as a
    /// RelatedPropertyAttribute, names the display property, and sorts them by Order. Properties
    /// without the attribute drop out at the filter before OrderBy reads Attribute.Order.
    /// </summary>
    private static bool TryGetThresholdValue(SensorSettings activitySettings, AlarmLevel alarmLevel, MeasurementPropertyInfo displayProperty, out object thresholdValue)
    {
        var matchingThresholdProperties = activitySettings.GetType()
                .GetProperties()
                .Select(m => new { Property = m, Attribute = m.GetAttribute<ThresholdPropertyAttribute>() })
                .Where(m => (m.Attribute as RelatedPropertyAttribute)?.PropertyName == displayProperty.PropertyInfo.Name)
                .OrderBy(m => m.Attribute.Order);

        // The query is lazy, so Any and the following First or Last each repeat the reflection.
        if (matchingThresholdProperties.Any())
        {
            // The property with the lowest atribute Order value is the warning threshold, the property with the next value is the alarm threshold
            var thresholdProperty = alarmLevel == AlarmLevel.Warning ? matchingThresholdProperties.First() : matchingThresholdProperties.Last();

            thresholdValue = thresholdProperty.Property.GetValue(activitySettings);
        }
        else
        {
            thresholdValue = null;
        }

        // A matching property whose value is null still reports false.
        return thresholdValue != null;
    }
}
