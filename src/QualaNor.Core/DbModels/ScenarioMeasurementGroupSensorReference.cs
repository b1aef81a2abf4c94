using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using Sylenix.Observable.Interfaces;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents a reference to a sensor within a scenario measurement group.
/// </summary>
[JSViewModel]
public class ScenarioMeasurementGroupSensorReference : DbEntity
{
    /// <summary>
    /// Gets or sets the navigation property for the associated scenario measurement group.
    /// </summary>
    [NotMapped]
    [JsonIgnore]
    [Display("ScenarioMeasurementGroupSensorReference_ScenarioMeasurementGroup", typeof(LocalizedText))]
    public virtual ScenarioMeasurementGroup ScenarioMeasurementGroup { get; set; }

    /// <summary>
    /// Gets or sets the ID of the scenario measurement group this sensor reference belongs to.
    /// </summary>
    public Guid ScenarioMeasurementGroupId { get; set; }

    /// <summary>
    /// Gets or sets the navigation property for the referenced sensor.
    /// </summary>
    [NotMapped]
    [JsonIgnore]
    [Display("ScenarioMeasurementGroupSensorReference_Sensor", typeof(LocalizedText))]
    public virtual Sensor Sensor { get; set; }

    /// <summary>
    /// Gets or sets the ID of the referenced sensor.
    /// </summary>
    public Guid SensorId { get; set; }
}
