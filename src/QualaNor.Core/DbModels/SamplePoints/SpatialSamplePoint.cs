/*
 * Sample point placed by three plain coordinates; it adds no validation, so only the base checks
 * apply.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Resources;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;

namespace QualaNor.Core.DbModels.SamplePoints;

[JSViewModel]
public class SpatialSamplePoint : SamplePoint
{
    /// <summary>
    /// Non-nullable, so an unset coordinate reads as 0 rather than missing, and any value, zero
    /// included, passes.
    /// </summary>
    [DisplayAttribute(nameof(LocalizedText.SpatialSamplePoint_X), typeof(LocalizedText))]
    public double X { get; set; }

    [DisplayAttribute(nameof(LocalizedText.SpatialSamplePoint_Y), typeof(LocalizedText))]
    public double Y { get; set; }

    [DisplayAttribute(nameof(LocalizedText.SpatialSamplePoint_Z), typeof(LocalizedText))]
    public double Z { get; set; }
}
