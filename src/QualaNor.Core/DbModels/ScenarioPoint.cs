using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.Models;
using Sylenix.CS;
using System;
using Sylenix.Observable.Interfaces;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents a scenario point of an event.
/// Scenario points can be used to simulate different locations for the event.
/// </summary>
[JSViewModel]
public class ScenarioPoint : DbEntity
{
    /// <summary>
    /// Gets or sets the ID of the set of simulations to which this point belongs.
    /// </summary>
    public Guid ScenarioSimulationSetId { get; set; }

    /// <summary>
    /// Gets or sets the name of the scenario point.
    /// </summary>
    public string Name { get; set; }

    /// <summary>
    /// Gets or sets the location of the scenario point.
    /// </summary>
    [NotMapped]
    public GpsLocation Location { get; set; }

    #region Navigation

    /// <summary>
    /// Gets or sets the collection positions of the scenario point.
    /// </summary>
    [JsonIgnore]
    [NotMapped]
    public virtual ICollection<ScenarioPointPosition> ScenarioPointPositions { get; set; }

    #endregion

    /// <summary>
    /// Gets or sets the radius of the hot zone of the scenario point.
    /// </summary>
    public double HotZoneRadiusKm { get; set; } = 1;
}
