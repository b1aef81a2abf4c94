/*
 * Request body that pairs a sample point ID with the air sampler measurement to save.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.AirSampler;

namespace QualaNor.Modules.Survey.Models;

[JSViewModel]
public class SaveMeasurementRequest
{
	public Guid SamplePointId { get; set; }
	
	public AirSamplerMeasurement AirSamplerMeasurement { get; set; } = null!;
}
