/*
 * Holds up to four measurand display settings for one sensor type, plus shortcut names for the
 * first two.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Client.Shared.Models;
using System;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    public class DisplayPropertyConfig : IDisplayPropertyConfig
    {
        public Guid SensorTypeId { get; set; }
        public MeasurandDisplayConfig PrimaryMeasurandDisplayConfig { get; set; }
        public MeasurandDisplayConfig SecondaryMeasurandDisplayConfig { get; set; }
        public MeasurandDisplayConfig TertiaryMeasurandDisplayConfig { get; set; }
        public MeasurandDisplayConfig QuaternaryMeasurandDisplayConfig { get; set; }

        public string PrimaryMeasurementName => PrimaryMeasurandDisplayConfig?.PropertyName;
        /// <summary>
        /// Falls back to the primary property name when there is no secondary config. It is null
        /// only if both are missing.
        /// </summary>
        public string SecondaryMeasurementName => SecondaryMeasurandDisplayConfig?.PropertyName ?? PrimaryMeasurandDisplayConfig?.PropertyName;
    }
}
