/*
 * Extends Event with an open flag, a close date, a GPS location and internal auto-close fields.
 * The location is stored as two private nullable doubles that AddMapping maps to the "Latitude"
 * and "Longitude" columns; the unmapped Location property packs and unpacks them. AddMapping also
 * lists the internal auto-close fields and adds a composite index over sensor, open flag and
 * trigger.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.SensorTypes.Models;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display(nameof(LocalizedText.Event), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.Events), typeof(LocalizedText))]
    public class TelemetryEvent : Event
    {
        private double? latitude { get; set; }
        private double? longitude { get; set; }
        public bool IsOpen { get; set; }
        [NotMapped]
        public GpsLocation Location
        {
            get
            {
                // A location exists only when both coordinates are present; if either one is null,
                // the location reads as null. A half-filled pair can come only from stored data,
                // since the setter always writes both.
                if (latitude == null || longitude == null)
                    return null;

                return new GpsLocation(latitude.Value, longitude.Value);
            }
            set
            {
                // Assigning null clears both coordinates together.
                latitude = value?.Latitude;
                longitude = value?.Longitude;
            }
        }
        public DateTimeOffset? DateClosed { get; set; }

        internal Guid? AutoCloseToken { get; set; }
        internal DateTimeOffset? AutoCloseDueUtc { get; set; }
        internal DateTimeOffset? AutoCloseMeasurementTimestamp { get; set; }

        public static EntityTypeBuilder<TelemetryEvent> AddMapping(ModelBuilder modelBuilder)
        {
            var res = modelBuilder.Entity<TelemetryEvent>();

            res.Property(m => m.latitude).HasColumnName("Latitude");
            res.Property(m => m.longitude).HasColumnName("Longitude");

            // The internal auto-close properties are listed explicitly here so that they become
            // columns alongside the public ones.
            res.Property(m => m.AutoCloseToken);
            res.Property(m => m.AutoCloseDueUtc);
            res.Property(m => m.AutoCloseMeasurementTimestamp);

            // Column order in the index is SensorId, then IsOpen, then TriggerId, which suits
            // lookups that filter on the sensor first.
            res.HasIndex(m => new
            {
                m.SensorId,
                m.IsOpen,
                m.TriggerId
            });

            return res;
        }
    }
}
