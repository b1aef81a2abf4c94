/*
 * Models a zone, which can sit under a parent zone and owns child zones, activities and sensor
 * readers. Its optional location is stored as two private nullable coordinates that AddMapping
 * maps to Latitude and Longitude columns. Location exposes them as a GpsLocation. Validate throws
 * a ValidationException when the name is blank or the access code is out of range.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Interfaces;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Core.DbModels;

[JSViewModel]
[Display("Zone", typeof(LocalizedText))]
[CollectionDisplay("Zones", typeof(LocalizedText))]
public class Zone : ScopeManagedEntity, IValidatableEntity
{
    /// <summary>
    /// The collections start empty rather than null, so callers can add to them on a new zone.
    /// </summary>
    public Zone()
    {
        Children = [];
        Activities = [];
        SensorReaders = [];
    }
    
    [Display("Zone_Name", typeof(LocalizedText))]
    public string Name { get; set; }
    
    [NotMapped]
    [Display("Zone_Location", typeof(LocalizedText))]
    public GpsLocation Location
    {
        // Location reads as null unless both coordinates are set. Assigning null clears both.
        get => latitude == null || longitude == null ? null : new GpsLocation(latitude.Value, longitude.Value);
        set
        {
            latitude = value?.Latitude;
            longitude = value?.Longitude;
        }
    }
    
    /// <summary>
    /// These are private, so EF Core picks them up only through the explicit mapping in AddMapping.
    /// </summary>
    private double? latitude { get; set; }
    private double? longitude { get; set; }
    
    [JsonIgnore]
    [Display("Zone_Parent", typeof(LocalizedText))]
    public virtual Zone Parent { get; set; }
    
    public Guid? ParentId { get; set; }
    
    [Display("Zone_IsIssueSupported", typeof(LocalizedText))]
    public bool IsIssueSupported { get; set; }
    
    [Display("Zone_IsOffsite", typeof(LocalizedText))]
    public bool IsOffsite { get; set; }
    
    [JsonIgnore]
    [Display("Zone_Children", typeof(LocalizedText))]
    public virtual ICollection<Zone> Children { get; set; }
    
    [JsonIgnore]
    [Display("Zone_Activities", typeof(LocalizedText))]
    public virtual ICollection<Activity> Activities { get; set; }
    
    [JsonIgnore]
    [Display("Zone_SensorReaders", typeof(LocalizedText))]
    public virtual ICollection<SensorReader> SensorReaders { get; set; }
    
    [Display("Zone_Code", typeof(LocalizedText))]
    public string Code { get; set; }
    
    [Display("Zone_ControlledAreaAccessCode", typeof(LocalizedText))]
    public byte? ControlledAreaAccessCode { get; set; }
    
    public override string ToString()
    {
        return Name;
    }
    
    /// <summary>
    /// A name made only of whitespace counts as missing. The access code is optional, but when set
    /// it must be between 1 and 254 inclusive, so 0 and 255 are refused.
    /// </summary>
    public void Validate()
    {
        if (string.IsNullOrWhiteSpace(Name))
        {
            throw new ValidationException(LocalizedText.Zone_Exception_NameRequired);
        }

        if (ControlledAreaAccessCode != null)
        {
            if (ControlledAreaAccessCode.Value is < 1 or > 254)
            {
                throw new ValidationException(LocalizedText.Zone_Exception_ControlledAreaAccessCodeRange);
            }
        }
    }
    
    /// <summary>
    /// Maps the private coordinate properties, which EF Core would not include by convention, to
    /// the Latitude and Longitude columns.
    /// </summary>
    public static EntityTypeBuilder<Zone> AddMapping(ModelBuilder modelBuilder)
    {
        var builder = modelBuilder.Entity<Zone>();
        
        builder.Property(m => m.latitude).HasColumnName("Latitude");
        builder.Property(m => m.longitude).HasColumnName("Longitude");
        
        return builder;
    }
}
