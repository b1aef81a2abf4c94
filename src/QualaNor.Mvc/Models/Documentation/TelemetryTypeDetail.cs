/*
 * Documents a telemetry measurement type: the ID of the sensor type whose MeasurementTypeName
 * equals the type's full name, plus one TelemetryPropertyInfo per runtime property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Sylenix.CS.Attributes;
using QualaNor.Mvc.Models.Documentation.Abstractions;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Models.Documentation
{
    [JSViewModel]
    public class TelemetryTypeDetail : ApiTypeDetail
    {
        public TelemetryTypeDetail(Type type, ISensorTypeAccessor sensorTypeAccessor) : base(type)
        {
            // Guid.Empty when no sensor type matches; with several matches the first wins.
            SensorTypeId = sensorTypeAccessor.SensorTypes.Where(m => m.MeasurementTypeName == type.FullName)
                                             .Select(m => m.ID)
                                             .FirstOrDefault();

            // Kept in reflection order, unlike ImportTypeDetail, which sorts its properties.
            Properties = type.GetRuntimeProperties()
                             .Select(m => new TelemetryPropertyInfo(m))
                             .ToArray();
        }

        public Guid SensorTypeId { get; }

        public IReadOnlyCollection<TelemetryPropertyInfo> Properties { get; }
    }
}
