using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Core.DbModels
{
    /// <summary>
    /// A sample point that captures GPS coordinates (latitude and longitude) as the sampling location.
    /// </summary>
    [JSViewModel]
    [Display(nameof(LocalizedText.GpsSamplePointRequest), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.GpsSamplePointRequests), typeof(LocalizedText))]
    public class GpsSamplePointRequest : SamplePointRequest
    {
        #region Properties

        /// <summary>
        /// Represents the GPS latitude as an angle, in degrees.
        /// </summary>
        private double? latitude { get; set; }

        /// <summary>
        /// Represents the GPS longitude as an angle, in degrees.
        /// </summary>
        private double? longitude { get; set; }

        /// <summary>
        /// Gets or Sets the GPS location as a tuple containing the latitude and longitude of a GPS location.
        /// </summary>
        /// <value>
        /// The GPS values of the location for the sample point.
        /// </value>
        [NotMapped]
        [Display(nameof(LocalizedText.GpsSamplePointRequest_Location), typeof(LocalizedText))]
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
        /// Add the database mappings for GpsSamplePointRequest based on the existing naming convention in Mobile (Android)
        /// to reduce the amount of effort required to port the database to the cloud during development.
        /// </summary>
        /// <param name="modelBuilder"></param>
        /// <returns></returns>
        public new static EntityTypeBuilder<GpsSamplePointRequest> AddMapping(ModelBuilder modelBuilder)
        {
            EntityTypeBuilder<GpsSamplePointRequest> sampQueueBuilder = modelBuilder.Entity<GpsSamplePointRequest>();

            // add these properties here as they are not part of the base GpsSamplePointRequest model and in the Mobile SQLite these columns
            // were set directly in the SamplePoint model and not in the individual result type models.
            sampQueueBuilder.Property(m => m.latitude).HasColumnName("Latitude");
            sampQueueBuilder.Property(m => m.longitude).HasColumnName("Longitude");

            // return the sample point request builder
            return sampQueueBuilder;
        }

        #endregion Properties

        #region Methods

        /// <inheritdoc />
        public override void Validate()
        {
            base.Validate();

            if (Location == null)
            {
                throw new ValidationException(LocalizedText.GpsSamplePointRequest_Exception_LocationRequired);
            }
        }

        #endregion Methods
    }
}
