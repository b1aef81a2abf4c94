using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Resources;
using System;

namespace QualaNor.Providers
{
    [Flags]
    public enum MeasurementKind
    {
        /// <summary>
        /// Flag values can combine, so a measurement can be both Simulated and Remote (value 3).
        /// </summary>
        [Display("MeasurementKind_None", typeof(LocalizedText))]
        None = 0,

        [Display("MeasurementKind_Simulated", typeof(LocalizedText))]
        Simulated = 1,

        [Display("MeasurementKind_Remote", typeof(LocalizedText))]
        Remote = 2,

        /// <summary>
        /// Demonstration data made up by a provider in demo mode, not read from a device.
        /// </summary>
        [Display("MeasurementKind_Demo", typeof(LocalizedText))]
        Demo = 4,

        [Display("MeasurementKind_Remote", typeof(LocalizedText))]
        ReceivedFromDevice = Remote
    }
}
