using System;
using System.Collections.Generic;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using Display = Sylenix.CS.Attributes.DisplayAttribute;
using Sylenix.Observable.Interfaces;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents a timeline point within a scenario simulation.
/// </summary>
[JSViewModel]
public class ScenarioTimelinePoint : DbEntity
{
    /// <summary>
    /// Gets or sets the ID of the scenario simulation set this timeline point belongs to.
    /// </summary>
    public Guid ScenarioSimulationSetId { get; set; }

    /// <summary>
    /// Gets or sets the navigation property for the scenario simulation set.
    /// </summary>
    [JsonIgnore]
    public virtual ScenarioSimulationSet ScenarioSimulationSet { get; set; }

    /// <summary>
    /// Gets or sets the time span of the timeline point relative to the start of the scenario.
    /// </summary>
    public TimeSpan Timestamp { get; set; }

    /// <summary>
    /// Gets or sets the collection of scenario point positions associated with this timeline point.
    /// </summary>
    [JsonIgnore]
    public virtual ICollection<ScenarioPointPosition> ScenarioPointPositions { get; set; }
}
