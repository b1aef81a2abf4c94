/*
 * Holds a sensor's idle flag in its own row, linked to one Sensor by SensorId.
 */
namespace QualaNor.Core.DbModels;

using Newtonsoft.Json;
using QualaNor.Observable.Models;
using System;

public class SensorStateDbEntity : DbEntity
{
  public bool IsIdle { get; set; }

  [JsonIgnore]
  public virtual Sensor Sensor { get; set; } = null!;

  public Guid SensorId { get; set; }
}
