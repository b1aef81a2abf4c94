using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.SensorTypes;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;

namespace QualaNor.Core.DbModels;

/// <summary>
/// Represents sensor settings assigned to a scope.
/// </summary>
[JSViewModel]
public class ScopedSensorSettings : ScopeManagedEntity
{
    /// <summary>
    /// The property goes through this field, which the constructor sets to an empty list, so a new
    /// instance can take sensors without a null check.
    /// </summary>
    private ICollection<Sensor> sensors;

    /// <summary>
    /// Initializes a new instance of the <see cref="ScopedSensorSettings"/> class.
    /// </summary>
    public ScopedSensorSettings()
    {
        sensors = new List<Sensor>();
    }

    /// <summary>
    /// Gets or sets the sensor settings associated with this instance.
    /// </summary>
    [JsonIgnore]
    public virtual SensorSettings SensorSettings { get; set; }

    /// <summary>
    /// Gets or sets the unique identifier for the sensor settings.
    /// </summary>
    public Guid SensorSettingsId { get; set; }

    /// <summary>
    /// Gets or sets the collection of sensors assigned to this scope.
    /// </summary>
    [JsonIgnore]
    public virtual ICollection<Sensor> Sensors
    {
        get => sensors;
        // The setter stores the given collection as it is, and a null value is accepted.
        set => sensors = value;
    }
}
