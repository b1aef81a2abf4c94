/*
 * Request body that carries a GPS sample point to save along with its measurement timestamp.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.SamplePoints;

namespace QualaNor.Modules.Survey.Models;

[JSViewModel]
public class SaveSamplePointRequest
{
	public GpsSamplePoint SamplePoint { get; set; } = null!;
	
	public DateTime MeasurementTimestamp { get; set; }
}
