/*
 * Flags values 1 and 2 combine to 3 for both sample types; no member is named for 0.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Modules.Survey.VehicleDashboard.Resources;

namespace QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching
{
    [Flags]
    public enum TakeAirSampleType
    {
        [Display(nameof(LocalizedText.TakeAirSampleType_I131_Particulate), typeof(LocalizedText))]
        I131_Particulate = 1,

        [Display(nameof(LocalizedText.TakeAirSampleType_Tritium), typeof(LocalizedText))]
        Tritium = 2
    }
}
