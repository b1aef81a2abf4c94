/*
 * Abstract base for simulated measurement settings of one sensor configuration: subclasses report
 * whether they support random and step modes and produce values through GetRandom, Step and
 * GetValue. Copy and UpdateProperties duplicate a config or overwrite it from another, and
 * CopyModel turns an instance into a new row under a parent. Validate rejects a mode the subclass
 * does not support.
 */
using Sylenix.Observable.Validation;
using QualaNor.Core.Resources;
using QualaNor.Core.DbModels.Abstract;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels.Simulation;

public abstract class SimulationMeasurementConfig : DbEntity, IValidatableEntity
{
    public Guid SimulationSensorConfigurationId { get; set; }

    /// <summary>
    /// Neither mapped to the database nor written to JSON; only the key is stored.
    /// </summary>
    [NotMapped, JsonIgnore]
    public virtual SimulationSensorConfiguration SimulationSensorConfiguration { get; set; }

    public SimulationMode Mode { get; set; }

    public string PropertyName { get; set; }

    public bool IsEnabled { get; set; }

    public abstract bool CanRandomize { get; }

    public abstract bool CanStep { get; }

    public abstract SimulationMeasurementConfig Copy();

    /// <summary>
    /// Copies only the shared fields; overrides can call this and then copy their own.
    /// </summary>
    public virtual void UpdateProperties(SimulationMeasurementConfig other)
    {
        this.SimulationSensorConfigurationId = other.SimulationSensorConfigurationId;
        this.PropertyName = other.PropertyName;
        this.IsEnabled = other.IsEnabled;
        this.Mode = other.Mode;
    }

    /// <summary>
    /// Turns <paramref name="copy"/> (read untracked) into a new row of <paramref name="parent"/>:
    /// a fresh ID and the parent's ID as its configuration.
    /// </summary>
    public static void CopyModel(SimulationMeasurementConfig copy, SimulationSensorConfiguration parent)
    {
        // A fresh ID keeps the copy from sharing its key with the row it was read from.
        copy.ID = Guid.NewGuid();
        copy.SimulationSensorConfigurationId = parent.ID;
    }

    public abstract void GetRandom();

    public abstract void Step();

    public abstract object GetValue();

    public void Validate()
    {
        // Only Random and Step are checked; a config with CanStep false throws in Step mode but
        // passes in any other mode. This method is not virtual, so subclasses cannot add checks to
        // it.
        switch (this.Mode)
        {
            case SimulationMode.Random:
                if (!this.CanRandomize)
                {
                    throw new ValidationException(LocalizedText.SimulationMeasurementConfig_Exception_RandomModeIsNotSupported);
                }
                break;
            case SimulationMode.Step:
                if (!this.CanStep)
                {
                    throw new ValidationException(LocalizedText.SimulationMeasurementConfig_Exception_StepModeIsNotSupported);
                }
                break;
        }
    }
}
