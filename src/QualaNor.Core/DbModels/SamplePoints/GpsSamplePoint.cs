/*
 * Sample point located by latitude and longitude, kept in two private nullable properties with
 * their own columns and exposed together as one GpsLocation. It also holds optional
 * DegreesFromCenter and DistanceFromCenterKm values and a link to a center reference point.
 * Validate adds a location requirement after the base checks, and AddMapping must be applied to
 * the model builder so the private properties get their columns.
 */
using Sylenix.CS.Attributes;
using Sylenix.Observable.Attributes;
using Sylenix.Observable.Validation;
using Sylenix.Serialization.Converters;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;
using QualaNor.Core.Resources;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Core.DbModels.SamplePoints;

[JSViewModel]
public class GpsSamplePoint : SamplePoint, IValidatableEntity
{
    [ObservableDbMapping("Location", true)]
    private double? latitude { get; set; }

    [ObservableDbMapping("Location", true)]
    private double? longitude { get; set; }

    [DisplayAttribute(nameof(LocalizedText.GpsSamplePoint_Location), typeof(LocalizedText))]
    [NotMapped]
    public GpsLocation? Location
    {
        get
        {
            // Both parts must be present: latitude 59.9 with longitude null returns null, so
            // Validate then fails.
            if (!this.latitude.HasValue || !this.longitude.HasValue)
            {
                return null;
            }

            return new GpsLocation(this.latitude.Value, this.longitude.Value);
        }
        // Assigning null clears both parts, and a GpsLocation sets both together, so this setter
        // never leaves only one of them set.
        set
        {
            this.latitude = value?.Latitude;
            this.longitude = value?.Longitude;
        }
    }

    [DisplayAttribute(nameof(LocalizedText.GpsSamplePoint_DegreesFromCenter), typeof(LocalizedText))]
    public double? DegreesFromCenter { get; set; }

    [DisplayAttribute(nameof(LocalizedText.GpsSamplePoint_DistanceFromCenterKm), typeof(LocalizedText))]
    public double? DistanceFromCenterKm { get; set; }

    [JsonIgnore]
    [DisplayAttribute(nameof(LocalizedText.GpsSamplePoint_CenterPoint), typeof(LocalizedText))]
    public virtual GpsReferencePoint? CenterPoint { get; set; }

    public Guid? CenterPointId { get; set; }

    public override void Validate()
    {
        base.Validate();

        // Runs after base.Validate, so user, sensor and fault errors are reported before a missing
        // location.
        if (this.Location == null)
        {
            throw new ValidationException(LocalizedText.GpsSamplePoint_Exception_LocationRequired);
        }
    }

    public static EntityTypeBuilder<GpsSamplePoint> AddMapping(ModelBuilder modelBuilder)
    {
        var entity = modelBuilder.Entity<GpsSamplePoint>();

        // Private properties are not picked up by convention, so they are mapped here by name; the
        // lambdas compile only because they sit inside the class.
        entity.Property(m => m.latitude).HasColumnName("Latitude");
        entity.Property(m => m.longitude).HasColumnName("Longitude");

        return entity;
    }
}
