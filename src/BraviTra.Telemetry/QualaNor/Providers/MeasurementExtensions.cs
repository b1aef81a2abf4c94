/*
 * Filters measurements by the stored average signal strength of their sensor, either directly or
 * as selected by the telemetry filter settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaNor.Client.Shared.Enums;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using BraviTra.Telemetry.Interfaces;
using BraviTra.Telemetry.RssiAveraging;



namespace QualaNor.Providers {
    public static partial class MeasurementExtensions {
        public static IEnumerable<Measurement> ApplySignalStrengthFilter (this IEnumerable<Measurement> measurements, Guid sensorTypeId, string serialNo, int telemetrySignalStrengthFilter) {
            // Looked up once per call and captured by the lambda. Every measurement in the
            // sequence is judged against this same average, not against its own Info.Rssi.
            var rssi = RssiAverageDictionary.Current.GetAverageRssiOrDefault(sensorTypeId, serialNo);
            var enumerable = measurements
                .Where(m => {
                    // Measurements without RSSI always pass. Those with RSSI pass only when an
                    // average exists and is at most the filter value: average -80 with filter -70
                    // passes, average -60 does not.
                    if (m.Info.Rssi != null) {
                        if (rssi.HasValue) {
                            return rssi <= telemetrySignalStrengthFilter;
                        } else {
                            return false;
                        }
                    } else {
                        return true;
                    }
                })
                ;
            return enumerable;
        }

        public static IEnumerable<Measurement> ApplyTelemetryFilter(this IEnumerable<Measurement> measurements, Guid sensorTypeId, string serialNo, ITelemetryFilterSettings telemetryFilterSettings) {
            IEnumerable<Measurement> measurementEnumerable = measurements;
            // Any mode other than None applies the signal-strength filter; the result stays lazy
            // until it is enumerated.
            if (telemetryFilterSettings.TelemetryFilterMode != TelemetryFilterMode.None) {
                measurementEnumerable = measurementEnumerable.ApplySignalStrengthFilter(sensorTypeId, serialNo, telemetryFilterSettings.TelemetrySignalStrengthFilter);
            }
            return measurementEnumerable;
        }
    }
}
