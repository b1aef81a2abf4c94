/*
 * Adds telemetry and dose-profile interval settings on top of the beta-gamma dosemeter settings,
 * with a default of telemetry on.
 */
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Epd.Strings;
using Sylenix.CS.Attributes;

namespace QualaNor.SensorTypes.Epd.Abstractions
{
    [JSViewModel]
    public abstract class BaseEpdSettings : BetaGammaDosemeterSettings
    {
        /// <summary>
        /// Any derived settings object starts with telemetry enabled unless a caller turns it off.
        /// </summary>
        protected BaseEpdSettings()
        {
            IsTelemetryEnabled = true;
        }

        [Order(-10)]
        [Display(nameof(IsTelemetryEnabled), typeof(LocalizedText))]
        public bool IsTelemetryEnabled { get; set; }

        [Order(-1)]
        [Units("s")]
        [Display(nameof(DoseProfileIntervalSeconds), typeof(Strings.LocalizedText))]
        public uint? DoseProfileIntervalSeconds { get; set; }
    }
}
