using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Validation;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents a scenario measurement group that combines multiple types of scenario measurings as measurand.
/// </summary>
[JSViewModel, Display("ScenarioMeasurementGroup", typeof(LocalizedText)), CollectionDisplay("ScenarioMeasurementGroups", typeof(LocalizedText))]
public class ScenarioMeasurementGroup : DbEntity,
    IValidatableEntity
{
    /// <summary>
    /// Gets or sets the name of the scenario measurement group.
    /// </summary>
    [Display("ScenarioMeasurementGroup_Name", typeof(LocalizedText))]
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the name of the unit type for this scenario measurement group.
    /// </summary>
    [Display("ScenarioMeasurementGroup_UnitTypeName", typeof(LocalizedText))]
    public string UnitTypeName { get; set; }

    /// <summary>
    /// Gets or sets the sensor mode of the scenario measurement group.
    /// </summary>
    [Display("ScenarioMeasurementGroup_SensorMode", typeof(LocalizedText))]
    public ScenarioMeasurementGroupSensorMode SensorMode { get; set; }

    /// <summary>
    /// Gets or sets the collection of measurands (measurement type + property combinations) in this group.
    /// </summary>
    [JsonIgnore]
    [NotMapped]
    [Display("ScenarioMeasurementGroup_Measurands", typeof(LocalizedText))]
    public virtual ICollection<ScenarioMeasurementGroupMeasurand> Measurands { get; set; }

    /// <summary>
    /// Gets or sets the collection of sensor references in this group.
    /// </summary>
    [JsonIgnore]
    [NotMapped]
    [Display("ScenarioMeasurementGroup_SensorReferences", typeof(LocalizedText))]
    public virtual ICollection<ScenarioMeasurementGroupSensorReference> SensorReferences { get; set; }

    /// <summary>
    /// Validates the current state of the object to ensure all required properties are set.
    /// </summary>
    /// <remarks>This method should be called before persisting changes or performing critical operations to ensure data integrity.</remarks>
    /// <exception cref="Exception">Thrown if the name or the unit type name is not set.</exception>
    public void Validate()
    {
        // IsNullOrEmpty lets a name of only spaces through. A plain Exception is thrown here
        // instead of ValidationException, so callers that catch only ValidationException will not
        // catch it.
        if (string.IsNullOrEmpty(Name))
            throw new Exception(LocalizedText.ScenarioMeasurementGroup_Exception_InvalidName);

        // The unit type is checked only after the name, so when both are missing only the name
        // error is reported.
        if (string.IsNullOrEmpty(UnitTypeName))
            throw new Exception(LocalizedText.ScenarioMeasurementGroup_Exception_InvalidUnitTypeName);
    }
}
