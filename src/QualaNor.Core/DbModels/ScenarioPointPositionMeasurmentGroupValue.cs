using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Models;
using Sylenix.Observable.Interfaces;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents the value of a scenario point position calculated for a measurement group.
/// </summary>
[JSViewModel]
public class ScenarioPointPositionMeasurmentGroupValue : DbEntity
{
    /// <summary>
    /// Gets or sets the value of the scenario point position.
    /// </summary>
    [Display("ScenarioPointPositionMeasurmentGroupValue_Value", typeof(LocalizedText))]
    public double Value { get; set; }

    /// <summary>
    /// Gets or sets the ID of the scenario point position this value belongs to.
    /// </summary>
    public Guid ScenarioPointPositionId { get; set; }

    /// <summary>
    /// Gets or sets the scenario point position this value belongs to.
    /// </summary>
    [JsonIgnore]
    [Display("ScenarioPointPositionMeasurmentGroupValue_ScenarioPointPosition", typeof(LocalizedText))]
    public virtual ScenarioPointPosition ScenarioPointPosition { get; set; }

    /// <summary>
    /// Gets or sets the ID of the scenario measurement group this value belongs to.
    /// </summary>
    public Guid ScenarioMeasurementGroupId { get; set; }

    /// <summary>
    /// Gets or sets the scenario measurement group this value belongs to.
    /// </summary>
    [JsonIgnore]
    [Display("ScenarioPointPositionMeasurmentGroupValue_ScenarioMeasurementGroup", typeof(LocalizedText))]
    public virtual ScenarioMeasurementGroup ScenarioMeasurementGroup { get; set; }
}
