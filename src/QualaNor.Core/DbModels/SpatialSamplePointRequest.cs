/*
 * A sample point request located by three double coordinates, X, Y and Z. It inherits everything
 * else from SamplePointRequest and carries localized singular and collection display names for the
 * view model.
 */
namespace QualaNor.Core.DbModels;

using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;

[JSViewModel]
[Display(nameof(LocalizedText.SpatialSamplePointRequest), typeof(LocalizedText))]
[CollectionDisplay(nameof(LocalizedText.SpatialSamplePointRequests), typeof(LocalizedText))]
public class SpatialSamplePointRequest : SamplePointRequest
{
  [Display(nameof(LocalizedText.SpatialSamplePointRequest_X), typeof(LocalizedText))]
  public double X { get; set; }

  [Display(nameof(LocalizedText.SpatialSamplePointRequest_Y), typeof(LocalizedText))]
  public double Y { get; set; }

  [Display(nameof(LocalizedText.SpatialSamplePointRequest_Z), typeof(LocalizedText))]
  public double Z { get; set; }
}
