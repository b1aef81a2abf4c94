using System;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents the relationship between a scenario simulation set and a measurement group.
/// </summary>
[JSViewModel]
public class ScenarioSimulationSetMeasurementGroup : DbEntity
{
    /// <summary>
    /// Gets or sets the ID of the scenario simulation set this measurement group belongs to.
    /// </summary>
    public Guid ScenarioSimulationSetId { get; set; }

    /// <summary>
    /// Gets or sets the ID of the measurement group.
    /// </summary>
    public Guid ScenarioMeasurementGroupId { get; set; }

    /// <summary>
    /// Gets or sets the navigation property for the measurement group.
    /// </summary>
    [JsonIgnore]
    public virtual ScenarioMeasurementGroup ScenarioMeasurementGroup { get; set; }

    /// <summary>
    /// Gets or sets the navigation property for the scenario simulation set.
    /// </summary>
    [JsonIgnore]
    public virtual ScenarioSimulationSet ScenarioSimulationSet { get; set; }
}
