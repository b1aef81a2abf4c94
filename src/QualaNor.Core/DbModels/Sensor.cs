/*
 * Stores a sensor asset. The static GPS location is kept in two nullable private columns and the
 * colour in a private hex-string column, and unmapped typed properties convert to and from them.
 * SensorType is derived by casting the inherited AssetType through a translatable expression, so
 * LINQ queries can use it as well as in-memory code. AddMapping must be called while the EF model
 * is built so that the private columns are mapped, and Validate checks the serial number, the base
 * rules and the static location in that order.
 */
namespace QualaNor.Core.DbModels;

using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Models;
using Sylenix.Observable.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Microsoft.Linq.Translations;
using Newtonsoft.Json;
using QualaNor.Core.Extensions;
using QualaNor.Core.Classes;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

[JSViewModel]
[Display(nameof(LocalizedText.Sensor), typeof(LocalizedText))]
[CollectionDisplay(nameof(LocalizedText.Sensors), typeof(LocalizedText))]
public class Sensor : Asset
{
  /// <summary>
  /// New sensors start with an empty event collection, a 60-second idle timeout and settings marked
  /// as in sync.
  /// </summary>
  public Sensor() : base()
  {
    Events = [];
    IdleTimeout = TimeSpan.FromSeconds(60);
    SettingsInSync = true;
  }

  /// <summary>
  /// Registering the lambda with DefaultTranslationOf lets query translation replace SensorType
  /// with the cast, while Evaluate runs the same lambda in memory. The result is null when
  /// AssetType is not a SensorType, because the ! only silences the nullable warning.
  /// </summary>
  private static readonly CompiledExpression<Sensor, SensorType> sensorTypeExpression = DefaultTranslationOf<Sensor>.Property(m => m.SensorType)
       .Is(sensor => (sensor.AssetType as SensorType)!);

  [ObservableDbMapping("StaticLocation", true)]
  private double? latitude { get; set; }

  [ObservableDbMapping("StaticLocation", true)]
  private double? longitude { get; set; }

  [ObservableDbMapping(nameof(Color), true)]
  private string? hexColor { get; set; }

  [Display(nameof(LocalizedText.Sensor_IsStatic), typeof(LocalizedText))]
  public bool IsStatic { get; set; }

  /// <summary>
  /// The getter returns null unless both latitude and longitude are set, so a half-filled pair
  /// reads as no location.
  /// </summary>
  [NotMapped]
  [Display(nameof(LocalizedText.Sensor_StaticLocation), typeof(LocalizedText))]
  public GpsLocation StaticLocation
  {
    // Passthrough to mapped properties
    get => latitude == null || longitude == null ? null! : new GpsLocation(latitude.Value, longitude.Value);
    // Assigning null clears both columns together, which keeps the pair all-or-nothing.
    set
    {
      latitude = value?.Latitude;
      longitude = value?.Longitude;
    }
  }

  [NotMapped]
  [Display(nameof(LocalizedText.Sensor_Color), typeof(LocalizedText))]
  public SimpleColor? Color
  {
    get => SimpleColorConverter.FromHexString(hexColor);
    set => hexColor = SimpleColorConverter.ToHexString(value);
  }

  [Display(nameof(LocalizedText.Sensor_IdleTimeout), typeof(LocalizedText))]
  public TimeSpan IdleTimeout { get; set; }

  [JsonIgnore]
  [Display(nameof(LocalizedText.Sensor_SensorType), typeof(LocalizedText))]
  public SensorType SensorType => sensorTypeExpression.Evaluate(this);

  [JsonIgnore]
  [Display(nameof(LocalizedText.Sensor_ScopedSensorSettings), typeof(LocalizedText))]
  public virtual ScopedSensorSettings ScopedSensorSettings { get; set; } = null!;
  public Guid? ScopedSensorSettingsId { get; set; }

  public Guid? EventTriggerID { get; set; }

  [JsonIgnore]
  public virtual SensorStateDbEntity? CurrentState { get; set; }

  [Display(nameof(LocalizedText.Sensor_SettingsInSync), typeof(LocalizedText))]
  public bool SettingsInSync { get; set; }

  [JsonIgnore]
  [Display(nameof(LocalizedText.Sensor_Events), typeof(LocalizedText))]
  public virtual ICollection<TelemetryEvent> Events { get; set; } = null!;

  [Display(nameof(LocalizedText.Sensor_LastCalibratedDate), typeof(LocalizedText))]
  public DateTimeOffset? LastCalibratedDate { get; set; }

  [Display(nameof(LocalizedText.Sensor_CalibrationDueDate), typeof(LocalizedText))]
  public DateTimeOffset? OverrideCalibrationDueDate { get; set; }

  /// <summary>
  /// SerialNo is checked before the base rules run. A sensor flagged IsStatic fails validation when
  /// it has no complete latitude/longitude pair.
  /// </summary>
  public override void Validate()
  {
    if (string.IsNullOrWhiteSpace(SerialNo))
      throw new ValidationException(LocalizedText.Sensor_Exception_SerialNoRequired);
    base.Validate();
    if (IsStatic && StaticLocation == null)
      throw new ValidationException(LocalizedText.CoreDbContext_Exception_StaticSensorsNeedStaticLocation);
  }

  /// <summary>
  /// EF Core does not map private properties by convention, so this explicit configuration is what
  /// creates the latitude, longitude and colour columns.
  /// </summary>
  public static EntityTypeBuilder<Sensor> AddMapping(ModelBuilder modelBuilder)
  {
    EntityTypeBuilder<Sensor> entityConfiguration = modelBuilder.Entity<Sensor>();
    entityConfiguration.Property<double?>(m => m.latitude)
      .HasColumnName(nameof(latitude).Trim('_').ToPascalCase());
    entityConfiguration.Property<double?>(m => m.longitude)
      .HasColumnName(nameof(longitude).Trim('_').ToPascalCase());
    // The max length is the length of "#00000000", which is 9 characters: a '#' followed by eight
    // hex digits.
    entityConfiguration.Property<string>(m => m.hexColor!)
      .HasColumnName(nameof(Color))
      .HasMaxLength("#00000000".Length);
    return entityConfiguration;
  }
}
