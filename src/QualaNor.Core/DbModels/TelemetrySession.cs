/*
 * A scoped telemetry session with a start date, an optional end date, an optional Zone and a set
 * of assets linked through AssetTelemetrySessionRelationship records. The constructor starts
 * Assets as an empty list, so assets can be added to a new session without a null check.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using System;
using System.Collections.Generic;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    [Display(nameof(LocalizedText.TelemetrySession), typeof(LocalizedText))]
    [CollectionDisplay(nameof(LocalizedText.TelemetrySessions), typeof(LocalizedText))]
    public class TelemetrySession : ScopeManagedEntity
    {
        public TelemetrySession()
        {
            Assets = new List<AssetTelemetrySessionRelationship>();
        }

        [Display(nameof(LocalizedText.TelemetrySession_DateStarted), typeof(LocalizedText))]
        public DateTimeOffset DateStarted { get; set; }
        /// <summary>
        /// Null while no end date is set. Nothing here ties this value to DateStarted.
        /// </summary>
        [Display(nameof(LocalizedText.TelemetrySession_DateEnded), typeof(LocalizedText))]
        public DateTimeOffset? DateEnded { get; set; }

        /// <summary>
        /// Nullable, so a session need not belong to any zone.
        /// </summary>
        public Guid? ZoneId { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.TelemetrySession_Zone), typeof(LocalizedText))]
        public virtual Zone Zone { get; set; }
        [JsonIgnore]
        [Display(nameof(LocalizedText.TelemetrySession_Assets), typeof(LocalizedText))]
        public virtual ICollection<AssetTelemetrySessionRelationship> Assets { get; set; }
    }
}
