using System.Collections.Generic;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents a simulation set of an event.
/// </summary>
[JSViewModel]
public class ScenarioSimulationSet : SimulationSet
{
    /// <summary>
    /// Gets or sets the collection of scenario points within this simulation set.
    /// </summary>
    [JsonIgnore]
    public virtual ICollection<ScenarioPoint> ScenarioPoints { get; set; }

    /// <summary>
    /// Gets or sets the collection of measurement groups within this simulation set.
    /// </summary>
    [JsonIgnore]
    public virtual ICollection<ScenarioSimulationSetMeasurementGroup> MeasurementGroups { get; set; }

    /// <summary>
    /// Gets or sets the collection of timeline points within this simulation set.
    /// </summary>
    [JsonIgnore]
    public virtual ICollection<ScenarioTimelinePoint> TimelinePoints { get; set; } = new List<ScenarioTimelinePoint>();
}
