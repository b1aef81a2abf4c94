using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// A reference point that uses GPS coordinates (latitude and longitude) to represent a location.
    /// </summary>
    [JSViewModel]
    public class GpsReferencePoint : ReferencePoint
    {
        #region Properties

        /// <summary>
        /// Represents the GPS latitude as an angle, in degrees. (Latitude is Column Name to match mobile database)
        /// </summary>
        private double? latitude { get; set; }

        /// <summary>
        /// Represents the GPS longitude as an angle, in degrees. (Longitude is Column Name to match mobile database)
        /// </summary>
        private double? longitude { get; set; }

        /// <summary>
        /// Gets or Sets the GPS location as a tuple containing the latitude and longitude of a GPS location.
        /// </summary>
        /// <value>
        /// The GPS values of the location for the reference point.
        /// </value>
        [NotMapped]
        [Display(nameof(LocalizedText.GpsReferencePoint_Location), typeof(LocalizedText))]
        public GpsLocation Location
        {
            get
            {
                if (!latitude.HasValue || !longitude.HasValue)
                {
                    return null;
                }

                return new GpsLocation(latitude.Value, longitude.Value);
            }
            set
            {
                longitude = value?.Longitude;
                latitude = value?.Latitude;
            }
        }

        /// <summary>
        /// Add the database mappings for GpsReferencePoint based on the existing naming convention in Mobile (Android)
        /// to reduce the amount of effort required to port the database to the cloud during development.
        /// </summary>
        /// <param name="modelBuilder"></param>
        /// <returns></returns>
        public new static EntityTypeBuilder<GpsReferencePoint> AddMapping(ModelBuilder modelBuilder)
        {
            EntityTypeBuilder<GpsReferencePoint> gpsRpBuilder = modelBuilder.Entity<GpsReferencePoint>();

            // map the private latitude and longitude properties to the column names used by the Mobile SQLite database.
            gpsRpBuilder.Property(m => m.latitude).HasColumnName("Latitude");
            gpsRpBuilder.Property(m => m.longitude).HasColumnName("Longitude");

            return gpsRpBuilder;
        }

        #endregion Properties
    }
}
