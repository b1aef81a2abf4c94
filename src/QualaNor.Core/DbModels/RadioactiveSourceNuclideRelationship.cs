/*
 * Links one radioactive source to one nuclide and records that nuclide's initial activity, which
 * the source's decay sums use.
 */
using System;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Observable.Models;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

[JSViewModel]
public class RadioactiveSourceNuclideRelationship : DbEntity, IValidatableEntity
{
    public Guid RadioactiveSourceId { get; set; }

    [JsonIgnore]
    public virtual RadioactiveSource RadioactiveSource { get; set; }

    public Guid NuclideId { get; set; }

    [JsonIgnore]
    public virtual Nuclide Nuclide { get; set; }

    [SensorTypes.Attributes.UnitType(typeof(SensorTypes.Units.Radioactivity))]
    public double InitialActivity { get; set; }

    public void Validate()
    {
        // new Guid() is Guid.Empty, so an unset nuclide id fails.
        if (NuclideId == new Guid())
        {
            throw new ValidationException(RadioactiveSource_Exception_NuclideRequired);
        }
        // Zero and negative activities are both rejected.
        if (InitialActivity <= 0)
        {
            throw new ValidationException(RadioactiveSource_Exception_InitialActivityRequired);
        }
    }

    public override string ToString()
    {
        // Both navigations must be loaded; otherwise the default object text is returned.
        if (RadioactiveSource != null && Nuclide != null)
        {
            return $"{RadioactiveSource} {Nuclide}";
        }
        return base.ToString();
    }
}
