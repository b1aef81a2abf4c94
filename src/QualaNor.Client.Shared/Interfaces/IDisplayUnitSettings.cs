/*
 * Holds the chosen display unit for each measured quantity as a unit name string;
 * IDisplayUnitSettingsExtensions matches these names against each quantity's units and falls back
 * to its default unit.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Enums;
using QualaNor.Client.Shared.Models;

namespace QualaNor.Client.Shared.Interfaces
{
    public interface IDisplayUnitSettings
    {
        string TemperatureUnit { get; set; }

        string DoseUnit { get; set; }

        string DoseRateUnit { get; set; }

        string ExposureRateUnit { get; set; }

        string RadioactivityUnit { get; set; }

        string CountRateUnit { get; set; }

        string FlowRateUnit { get; set; }

        string VolumeUnit { get; set; }

        string RadioactivityConcentrationUnit { get; set; }
    }
}
