/*
 * Simulates a moving GPS position by turning latitude and longitude into a random walk. Each Step
 * keeps roughly the previous heading, turns by up to maxTurnRadians, and moves between
 * MinStepSizeMeters and MaxStepSizeMeters. The coordinates live in private nullable properties,
 * exposed as GpsLocation through Value and LastPositionValue. AddMapping gives them column names.
 * Randomizing is not supported.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Classes;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Core.DbModels.Simulation;

[JSViewModel]
public class GpsSimulationMeasurementConfig : SimulationMeasurementConfig
{
    /// <summary>
    /// One static Random is shared by every instance, so successive steps draw from a single
    /// sequence.
    /// </summary>
    private static readonly Random random = new();

    /// <summary>
    /// Both coordinates start at 0, so a new config begins at latitude 0, longitude 0 rather than
    /// at a null Value.
    /// </summary>
    [ObservableDbMapping("Value", true)]
    private double? latitude { get; set; } = 0;
    [ObservableDbMapping("Value", true)]
    private double? longitude { get; set; } = 0;

    public double MinStepSizeMeters { get; set; } = 1.0;
    public double MaxStepSizeMeters { get; set; } = 10.0;

    [ObservableDbMapping("LastPositionValue", true)]
    private double? lastLatitude { get; set; }

    [ObservableDbMapping("LastPositionValue", true)]
    private double? lastLongitude { get; set; }

    [NotMapped]
    public GpsLocation? Value
    {
        // Returns null if either coordinate is null. Setting null clears both.
        get => latitude == null || longitude == null ? null : new GpsLocation(latitude.Value, longitude.Value);
        set
        {
            latitude = value?.Latitude;
            longitude = value?.Longitude;
        }
    }

    [NotMapped]
    public GpsLocation? LastPositionValue
    {
        get => lastLatitude == null || lastLongitude == null ? null : new GpsLocation(lastLatitude.Value, lastLongitude.Value);
        set
        {
            lastLatitude = value?.Latitude;
            lastLongitude = value?.Longitude;
        }
    }

    public override bool CanRandomize => false;

    public override bool CanStep => true;

    /// <summary>
    /// Maximum turning angle in radians (30 degrees = ~0.52 radians)
    /// </summary>
    private const double maxTurnRadians = 0.52;

    /// <summary>
    /// LastPositionValue is not copied, so a copy has no heading history and its first Step picks a
    /// random direction.
    /// </summary>
    public override void UpdateProperties(SimulationMeasurementConfig other)
    {
        if(other is GpsSimulationMeasurementConfig config)
        {
            Value = config.Value;
            MinStepSizeMeters = config.MinStepSizeMeters;
            MaxStepSizeMeters = config.MaxStepSizeMeters;
        }

        base.UpdateProperties(other);
    }

    public override GpsSimulationMeasurementConfig Copy()
    {
        var copy = new GpsSimulationMeasurementConfig();
        copy.UpdateProperties(this);

        return copy;
    }

    public override object? GetValue()
    {
        return Value;
    }

    /// <summary>
    /// Does nothing while Value is null.
    /// </summary>
    public override void Step()
    {
        if(Value == null)
        {
            return;
        }

        double headingRadians = 0;

        // If we have a last position, continue in the same direction
        if(lastLatitude != null && lastLongitude != null)
        {
            // Carries on along the line from the previous position to the current one.
            headingRadians = GpsLocationCalculator.CalculateHeadingRadians(LastPositionValue, Value);
        }
        else
        {
            // Initial move: pick a random heading
            LastPositionValue = Value;
            // A uniform heading in [0, 2π).
            headingRadians = random.NextDouble() * 2 * Math.PI;
        }

        // Apply limited random turn
        headingRadians += (random.NextDouble() * 2 - 1) * maxTurnRadians;
        // Normalize to 0-2π range
        headingRadians = (headingRadians + 2 * Math.PI) % (2 * Math.PI);

        // Generate random step size
        var stepSizeMeters = random.NextDouble() * (MaxStepSizeMeters - MinStepSizeMeters) + MinStepSizeMeters;

        // Calculate displacement using heading
        var (deltaLatitude, deltaLongitude) = GpsLocationCalculator.CalculateDelta(headingRadians, stepSizeMeters, latitude!.Value);

        // The pre-move position is saved so the next Step can derive its heading from this move.
        LastPositionValue = Value;

        // Apply move
        latitude += deltaLatitude;
        longitude += deltaLongitude;

        // Normalize to valid GPS ranges
        latitude = Math.Clamp(latitude!.Value, -90, 90);
        if(longitude > 180)
        {
            longitude -= 360;
        }
        if(longitude < -180)
        {
            longitude += 360;
        }
    }

    public override void GetRandom()
    {
        throw new NotSupportedException();
    }
	
    /// <summary>
    /// Adds the mapping between the <see cref="GpsSimulationMeasurementConfig"/> entity
    /// and the database table.
    /// </summary>
    /// <param name="modelBuilder">A <see cref="ModelBuilder"/> object.</param>
    /// <returns>A <see cref="EntityTypeBuilder{TEntity}"/> object.</returns>
    public static EntityTypeBuilder<GpsSimulationMeasurementConfig> AddMapping(ModelBuilder modelBuilder)
    {
        // EF Core maps only public properties by convention, so the private coordinate properties
        // are added here with explicit column names.
        var builder = modelBuilder.Entity<GpsSimulationMeasurementConfig>();
        
        builder.Property(m => m.latitude).HasColumnName("Latitude");
        builder.Property(m => m.longitude).HasColumnName("Longitude");
        builder.Property(m => m.lastLatitude).HasColumnName("LastLatitude");
        builder.Property(m => m.lastLongitude).HasColumnName("LastLongitude");
        
        return builder;
    }
}
