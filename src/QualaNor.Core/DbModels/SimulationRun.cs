/*
 * Records a run of a SimulationSet, with its start time, end time and pause bookkeeping.
 * AddMapping keeps at most one row in the table. It does this with a constant Singleton column
 * fixed at 1, a check constraint requiring that value, and a unique index on the column.
 */
namespace QualaNor.Core.DbModels;

using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Extensions;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;

/// <summary>
/// Represents a domain simulation singleton - only one can exist globally at any
/// given time.
/// </summary>
[JSViewModel]
public class SimulationRun : DbEntity
{
  public SimulationRun()
  {
  }

  /// <summary>
  /// Singleton value.
  /// </summary>
  protected int singleton { get; private set; } = 1;

  public Guid SimulationSetId { get; set; }

  [JsonIgnore]
  public virtual SimulationSet SimulationSet { get; set; } = null!;

  [Display(nameof(LocalizedText.SimulationRun_StartTime), typeof(LocalizedText))]
  public DateTimeOffset StartTime { get; set; }

  [Display(nameof(LocalizedText.SimulationRun_EndTime), typeof(LocalizedText))]
  public DateTimeOffset EndTime { get; set; }

  public DateTimeOffset? PauseStartTime { get; set; }
  public TimeSpan TimeSpentPaused { get; set; }

  /// <summary>
  /// The accumulated total is used as it stands, and the current pause is added while one is open.
  /// For example, with 5 minutes stored and a pause that began 2 minutes ago, the result is 7
  /// minutes.
  /// </summary>
  public TimeSpan GetTimeSpentPaused()
  {
    var result = TimeSpentPaused;
    if (PauseStartTime != null)
    {
      var currentPausedTime = DateTimeOffset.UtcNow - PauseStartTime.Value;
      result += currentPausedTime;
    }
    return result;
  }

  public static EntityTypeBuilder<SimulationRun> AddMapping(ModelBuilder modelBuilder)
  {
    var entityConfiguration = modelBuilder.Entity<SimulationRun>();

    // ValueGeneratedNever makes EF send the value 1 itself rather than expect the database to
    // generate it.
    entityConfiguration
      .Property(e => e.singleton)
      .HasColumnName(nameof(singleton).Trim('_').ToPascalCase())
      .HasDefaultValue(1)
      .ValueGeneratedNever();

    entityConfiguration.ToTable(tb => tb.HasCheckConstraint("CK_SimulationRun_Singleton_One", "Singleton = 1"));

    // A second row would also hold 1, so inserting it violates the unique index and the save
    // fails.
    entityConfiguration.HasIndex(nameof(singleton)).IsUnique();
    return entityConfiguration;
  }
}
