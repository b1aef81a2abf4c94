/*
 * Joins one asset to one telemetry session by key. It also keeps, as a JSON string, that asset's
 * first measurement in the session.
 */
using Newtonsoft.Json;

using System;

using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels
{
    [JSViewModel]
    public class AssetTelemetrySessionRelationship : DbEntity
    {
        public Guid AssetId { get; set; }
        [JsonIgnore]
        public virtual Asset Asset { get; set; }

        public Guid TelemetrySessionId { get; set; }
        [JsonIgnore]
        public virtual TelemetrySession TelemetrySession { get; set; }

        /// <summary>
        /// Json string of the first AssetMeasurement in the connected telemetry session for the asset.
        /// </summary>
        public string InitialMeasurementJson { get; set; }

        public override string ToString()
        {
            // Both navigations must be loaded for the combined text. If either is null, for
            // example when the entity was loaded without them, the base ToString is used.
            if (TelemetrySession != null && Asset != null)
            {
                return $"{Asset} {TelemetrySession}";
            }

            return base.ToString();
        }
    }
}
