/*
 * Carries the parameters for one air sample run: the switch IP, the run duration, the flow rate,
 * the sample types, the sampler IDs, a default GPS point and the vehicle measurement time.
 * AirSampleStatus takes its IP and duration from this request.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Modules.Survey.VehicleDashboard.Resources;

namespace QualaNor.Modules.Survey.VehicleDashboard.NetworkSwitching
{
    [JSViewModel]
    public class AirSampleRequest
    {
        [Display(nameof(LocalizedText.AirSampleRequest_IpAddress), typeof(LocalizedText))]
        public string IpAddress { get; set; }

        [Display(nameof(LocalizedText.AirSampleRequest_Duration), typeof(LocalizedText))]
        public TimeSpan Duration { get; set; }

        public GpsSamplePoint DefaultPoint { get; set; }
        public DateTime VehicleMeasurementTimestamp { get; set; }
        public Guid TritiumSamplerId { get; set; }
        public Guid I131SamplerId { get; set; }

        [Display(nameof(LocalizedText.AirSampleRequest_FlowRate), typeof(LocalizedText))]
        public double FlowRate { get; set; }

        /// <summary>
        /// This is a flags value, so it can hold I-131 particulate, tritium, or both (value 3).
        /// </summary>
        public TakeAirSampleType Types { get; set; }
    }
}
