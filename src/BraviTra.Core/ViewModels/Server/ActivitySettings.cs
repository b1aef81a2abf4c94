/*
 * Returns an activity's sensor settings. It rejects sensor types that have no settings, and for
 * settings derived from BaseEpdSettings it turns telemetry off when the application licence does
 * not enable it.
 */
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd.Abstractions;

namespace BraviTra.Core.ViewModels.Server;

public static class ActivitySettings
{
    public static SensorSettings GetSensorSettings(this Activity activity)
    {
        if (!activity.SensorType.HasSettings)
        {
            throw new NotSupportedException($"Getting sensor settings for {activity.SensorType.DisplayName} activities is not supported.");
        }

        var sensorSettings = activity.SensorSettings;

        if (sensorSettings is BaseEpdSettings radwatchSensorSettings)
        {
            // The licence check runs on every call, so telemetry stays off for as long as the
            // licence lacks it.
            if (!AppState.Instance.LicenceInfo.IsTelemetryEnabled)
            {
                radwatchSensorSettings.IsTelemetryEnabled = false;
            }
        }

        return sensorSettings;
    }
}
