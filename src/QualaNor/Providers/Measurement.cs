/*
 * Common base of the measurements here, holding location, kind, timestamp and sensor info; Order
 * -10 to -7 ranks these ahead of the dose fields that subclasses add at -5 and above.
 */
using Sylenix.CS.Attributes;
using Sylenix.Serialization.Converters;
using Newtonsoft.Json;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Models;
using QualaNor.SensorTypes.Resources;
using QualaNor.SensorTypes.Units;
using QualaNor.TableStorage;
using System;

namespace QualaNor.Providers
{
    public abstract class Measurement : IMeasurement, IStorageEntity
    {
        [Order(-10)]
        public GpsLocation Location { get; set; }

        [Order(-9)]
        public MeasurementKind Kind { get; set; }

        [Order(-8)]
        [JsonConverter(typeof(PreciseIsoDateTimeConverter), 7)]
        public DateTime Timestamp { get; set; }

        [Order(-7)]
        public MeasurementInfo Info { get; set; }
    }
}
