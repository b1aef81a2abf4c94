using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes.Models;
using Sylenix.Observable.Interfaces;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents the position of a scenario point at a specific moment in the scenario.
/// </summary>
[JSViewModel]
public class ScenarioPointPosition : DbEntity
{
    /// <summary>
    /// Gets or sets the latitude of the position.
    /// </summary>
    private double? latitude { get; set; }

    /// <summary>
    /// Gets or sets the longitude of the position.
    /// </summary>
    private double? longitude { get; set; }

    /// <summary>
    /// Gets or sets the identifier of the associated scenario point.
    /// </summary>
    public Guid ScenarioPointId { get; set; }

    /// <summary>
    /// Gets or sets the identifier of the associated timeline point.
    /// </summary>
    public Guid TimelinePointId { get; set; }

    /// <summary>
    /// Gets or sets the position of the scenario point.
    /// </summary>
    [Display("ScenarioPointPosition_Position", typeof(LocalizedText))]
    [NotMapped]
    public GpsLocation Position
    {
        // A position counts as present only when both coordinates are stored; if either is null
        // the getter returns null.
        get
        {
            if (latitude == null || longitude == null)
                return null;

            return new GpsLocation(latitude.Value, longitude.Value);
        }
        set
        {
            // Assigning null stores 0 in both coordinates rather than null, so the getter
            // afterwards returns a location at 0,0 instead of null.
            longitude = value?.Longitude ?? 0;
            latitude = value?.Latitude ?? 0;
        }
    }

    #region Navigation

    /// <summary>
    /// Gets or sets the scenario point associated with this position.
    /// </summary>
    [JsonIgnore]
    [Display("ScenarioPointPosition_ScenarioPoint", typeof(LocalizedText))]
    public virtual ScenarioPoint ScenarioPoint { get; set; }

    /// <summary>
    /// Gets or sets the timeline point associated with this position.
    /// </summary>
    [JsonIgnore]
    [Display("ScenarioPointPosition_TimelinePoint", typeof(LocalizedText))]
    public virtual ScenarioTimelinePoint TimelinePoint { get; set; }

    #endregion

    #region Mapping

    /// <summary>
    /// Adds the mapping configuration for the ScenarioPointPosition entity to the provided model builder.
    /// </summary>
    /// <remarks>Call this method during the OnModelCreating phase to configure database mapping for
    /// ScenarioPointPosition. This method maps the latitude and longitude to their columns.</remarks>
    /// <param name="modelBuilder">The ModelBuilder instance used to configure the entity model and its database mapping. Cannot be null.</param>
    /// <returns>An EntityTypeBuilder for the ScenarioPointPosition entity, allowing additional configuration if needed.</returns>
    public static EntityTypeBuilder<ScenarioPointPosition> AddMapping(ModelBuilder modelBuilder)
    {
        // The coordinate properties are private, so EF Core cannot discover them by convention.
        // They are mapped here by lambda, which also sets their column names; without this call,
        // positions would not keep their coordinates.
        var entityModel = modelBuilder.Entity<ScenarioPointPosition>();

        entityModel.Property(m => m.latitude)
            .HasColumnName("Latitude");
        entityModel.Property(m => m.longitude)
            .HasColumnName("Longitude");

        return entityModel;
    }

    #endregion

    #region Measurements

    /// <summary>
    /// Gets or sets the measurement group values of this position.
    /// </summary>
    [Display("ScenarioPointPosition_Values", typeof(LocalizedText))]
    [JsonIgnore]
    [NotMapped]
    public virtual ICollection<ScenarioPointPositionMeasurmentGroupValue> Values { get; set; } = new List<ScenarioPointPositionMeasurmentGroupValue>();

    #endregion
}
