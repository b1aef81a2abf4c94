/*
 * Adds a nullable dose profile interval and a telemetry switch to the gamma dosemeter settings.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Dmc.Resources;

namespace QualaNor.SensorTypes.Dmc;

[JSViewModel]
public class DmcSettings : GammaDosemeterSettings
{
   public DmcSettings()
   {
      // A new instance starts at one minute with telemetry on; the interval can still be set to
      // null afterwards.
      DoseProfileInterval = SensorTypes.Dmc.DoseProfileInterval.OneMinute;

      IsTelemetryEnabled = true;
   }

   [Display(nameof(LocalizedText.DmcSettings_DoseProfileInterval), typeof(LocalizedText)), Order(-1)]
   public DoseProfileInterval? DoseProfileInterval { get; set; }

   [Display(nameof(LocalizedText.IsTelemetryEnabled), typeof(LocalizedText))]
   public bool IsTelemetryEnabled { get; set; }
}
