/*
 * A reference point that adds three double coordinates, X, Y and Z, each with a localized display
 * label.
 */
namespace QualaNor.Core.DbModels;

using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;

[JSViewModel]
public class SpatialReferencePoint : ReferencePoint
{
  [Display(nameof(LocalizedText.SpatialReferencePoint_X), typeof(LocalizedText))]
  public double X { get; set; }

  [Display(nameof(LocalizedText.SpatialReferencePoint_Y), typeof(LocalizedText))]
  public double Y { get; set; }

  [Display(nameof(LocalizedText.SpatialReferencePoint_Z), typeof(LocalizedText))]
  public double Z { get; set; }
}
