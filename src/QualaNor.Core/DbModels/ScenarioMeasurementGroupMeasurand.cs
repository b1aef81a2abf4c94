using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents a measurand (measurement type + property name) within a scenario measurement group.
/// </summary>
[JSViewModel]
public class ScenarioMeasurementGroupMeasurand : DbEntity
{
    /// <summary>
    /// Gets or sets the ID of the scenario measurement group this measurand belongs to.
    /// </summary>
    public Guid ScenarioMeasurementGroupId { get; set; }

    /// <summary>
    /// Gets or sets the ID of the sensor type of the measurand.
    /// </summary>
    [Display("ScenarioMeasurementGroupMeasurand_MeasurementTypeName", typeof(LocalizedText))]
    public Guid? SensorTypeId { get; set; }

    /// <summary>
    /// Gets or sets the sensor type of the measurand.
    /// </summary>
    [JsonIgnore]
    public virtual SensorType SensorType { get; set; }

    /// <summary>
    /// Gets or sets the name of the measurand.
    /// </summary>
    [Display("ScenarioMeasurementGroupMeasurand_MeasurementPropertyName", typeof(LocalizedText))]
    public string MeasurementPropertyName { get; set; }

    /// <summary>
    /// Gets or sets the navigation property for the associated scenario measurement group.
    /// </summary>
    [NotMapped]
    [JsonIgnore]
    [Display("ScenarioMeasurementGroupMeasurand_ScenarioMeasurementGroup", typeof(LocalizedText))]
    public virtual ScenarioMeasurementGroup ScenarioMeasurementGroup { get; set; }
}
