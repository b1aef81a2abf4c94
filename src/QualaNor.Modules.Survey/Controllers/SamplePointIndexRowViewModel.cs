/*
 * Row shape for a sample point listing, pairing a sample point with its reference point, user,
 * sensor and the measurements taken at it.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;

namespace QualaNor.Modules.Survey.Controllers
{
  [JSViewModel]
  public class SamplePointIndexRowViewModel
  {
    public SamplePoint SamplePoint { get; set; }
    public ReferencePoint ReferencePoint { get; set; }
    public User User { get; set; }
    public Sensor Sensor { get; set; }
    public SamplePointMeasurement[] SamplePointMeasurements { get; set; }
  }
}
