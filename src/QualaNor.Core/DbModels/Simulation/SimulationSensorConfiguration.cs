using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.Classes;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.Simulation;

[JSViewModel]
public class SimulationSensorConfiguration : DbEntity, IValidatableEntity
{
    public Guid? SimulationSetId { get; set; }
    
    [NotMapped]
    [JsonIgnore]
    public virtual SimulationSet SimulationSet { get; set; }
    
    public Guid SensorId { get; set; }
    /// <summary>
    /// Defaults to a reading every 5 seconds; Validate rejects zero or negative intervals.
    /// </summary>
    public TimeSpan Interval { get; set; } = TimeSpan.FromSeconds(5);
    public SimulationSensorConfigurationType SensorConfigurationType { get; set; } = SimulationSensorConfigurationType.Generate;

    [JsonIgnore]
    public virtual ICollection<SimulationMeasurementConfig> MeasurementModels { get; set; } = [];
    public string MeasurementTypeName { get; set; }

    /// <summary>
    /// The sensor that this configuration is simulating.
    /// This is not stored in the database.
    /// </summary>
    [NotMapped]
    public virtual Sensor? Sensor { get; set; }

    /// <summary>
    /// True when the configuration runs on its own copies of the measurement models. Not stored:
    /// it is set on the model a save receives.
    /// </summary>
    [NotMapped]
    public bool UseCustomModels { get; set; }

    /// <summary>
    /// Gives the configuration an ID if it has none yet (a model bound from a request may carry
    /// Guid.Empty), so children can point at it before the first save.
    /// </summary>
    public void IDCreate()
    {
        if (ID == Guid.Empty)
        {
            ID = Guid.NewGuid();
        }
    }
	
    /// <summary>
    /// Copies scalar settings only; the id, the set link and the measurement models are left as
    /// they are.
    /// </summary>
    public void UpdateProperties(SimulationSensorConfiguration other)
    {
        SensorId = other.SensorId;
        Interval = other.Interval;
        SensorConfigurationType = other.SensorConfigurationType;
        MeasurementTypeName = other.MeasurementTypeName;
    }
    
    /// <summary>
    /// A new id and deep copies of the measurement models keep the copy independent of the source;
    /// the set link is not copied.
    /// </summary>
    public SimulationSensorConfiguration Copy()
    {
        return new SimulationSensorConfiguration
        {
            ID = Guid.NewGuid(),
            SensorId = SensorId,
            Interval = Interval,
            SensorConfigurationType = SensorConfigurationType,
            MeasurementTypeName = MeasurementTypeName,
            MeasurementModels = [.. MeasurementModels.Select(m => m.Copy())]
        };
    }

    public void Validate()
    {
        if (Interval <= TimeSpan.Zero)
        {
            throw new ValidationException(LocalizedText.SimulationSensorConfiguration_Exception_IntervalMustBeGreaterThanZero);
        }

        // Null and empty both fail; whitespace passes.
        if (string.IsNullOrEmpty(MeasurementTypeName))
        {
            throw new ValidationException(LocalizedText.SimulationSensorConfiguration_Exception_MeasurementTypeNameRequired);
        }
    }
}
