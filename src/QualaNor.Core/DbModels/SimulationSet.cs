/*
 * Defines a named simulation scenario with a duration that defaults to 15 minutes. It owns its
 * sensor configurations and the runs started from it. Copy clones the scenario under a new name,
 * and Validate requires that a name be present.
 */
namespace QualaNor.Core.DbModels;

using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Core.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

[JSViewModel]
[Display(nameof(LocalizedText.SimulationSet), typeof(LocalizedText))]
[CollectionDisplay(nameof(LocalizedText.SimulationSets), typeof(LocalizedText))]
public class SimulationSet : ScopeManagedEntity, IValidatableEntity
{
  [Display(nameof(LocalizedText.SimulationSet_Name), typeof(LocalizedText))]
  public string? Name { get; set; }

  [Display(nameof(LocalizedText.SimulationSet_Duration), typeof(LocalizedText))]
  public TimeSpan Duration { get; set; } = TimeSpan.FromMinutes(15);

  [Display(nameof(LocalizedText.MeasurementGroup_Measurands), typeof(LocalizedText))]
  [JsonIgnore]
  public virtual ICollection<SimulationSensorConfiguration> SensorConfigurations { get; set; } = null!;

  [Display(nameof(LocalizedText.SimulationSet_SimulationRuns), typeof(LocalizedText))]
  [JsonIgnore]
  public virtual ICollection<SimulationRun> SimulationRuns { get; set; } = null!;

  /// <summary>
  /// The copy gets the new name, the same duration and a Copy of each sensor configuration, but no
  /// simulation runs. SensorConfigurations must already be loaded, or Select fails on null.
  /// </summary>
  public SimulationSet Copy(string Name) => new()
  {
    Name = Name,
    Duration = Duration,
    SensorConfigurations = SensorConfigurations.Select(x => x.Copy()).ToList()
  };

  /// <summary>
  /// IsNullOrEmpty is used here, so a name made only of spaces passes this check.
  /// </summary>
  public void Validate()
  {
    if (string.IsNullOrEmpty(Name))
      throw new Exception(LocalizedText.SimulationSet_Exception_NameRequired);
  }
}
