/*
 * Merges measurement events per sensor type ID and serial number. Each merged event keeps the
 * first event's serial number and sensor type and joins all measurements in input order. The
 * result is lazy, and empty for empty input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QualaNor.Observable.Models;



namespace QualaNor.Providers {
    public static class MeasurementReceivedEventArgsExtensions {
        public static IEnumerable<MeasurementReceivedEventArgs> Combine(this IEnumerable<MeasurementReceivedEventArgs> args) {
            return args.GroupBy(m => Tuple.Create(m.SensorType.ID, m.SerialNo))
                .Select(group => new MeasurementReceivedEventArgs(
                        group.First().SerialNo,
                        group.First().SensorType,
                        group.SelectMany(m => m.Measurements).ToArray()
                    ));
        }
    }
}
