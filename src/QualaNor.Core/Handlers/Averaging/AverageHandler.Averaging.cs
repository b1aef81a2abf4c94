using System.Reflection;
using QualaNor.Providers;
using QualaNor.SensorTypes.Classes;
using QualaNor.TableStorage;

namespace QualaNor.Core.Handlers.Averaging
{
    public partial class AverageHandler
    {
        /// <summary>
        /// Recomputes the average of every window the packet's measurements fall in, from the
        /// stored readings of the window and the new ones, and passes the averages on.
        /// </summary>
        private async Task<bool> ProcessInternal(MeasurementPacket packet)
        {
            // Only measurements whose exact type equals the provider's type count, so subclasses
            // are dropped.
            var measurementType = packet.HandlerInfo.ProviderMeasurementType;
            var measurements = packet.Measurements?.OfType<Measurement>().Where(m => m.GetType() == measurementType).ToArray() ?? [];
            // Returns false without passing anything on when nothing can be averaged.
            if (measurementType == null || measurements.Length == 0)
                return false;

            var averageHandlerInfo = GetHandlerInfo(packet.HandlerInfo);
            var averages = new List<IStorageEntity>();
            foreach (var window in measurements.GroupBy(m => GetAverageWindowStart(m.Timestamp)))
            {
                var windowStart = window.Key;
                // The stored window is reloaded so that the average covers the whole window, not
                // just this packet.
                var stored = await tableStorage.Select(packet.HandlerInfo, packet.SensorID, windowStart, windowStart + AveragePeriod, true, false).ConfigureAwait(false);
                // DistinctBy keeps the first item per timestamp, and stored readings come first,
                // so a stored reading wins over a new one with the same timestamp.
                var readings = stored.OfType<Measurement>().Where(m => m.GetType() == measurementType)
                    .Concat(window)
                    .DistinctBy(m => m.Timestamp)
                    .ToArray();

                // The average is stored at the period multiple the window is centred on.
                var timestamp = windowStart + AveragePeriod / 2;
                var average = (AverageMeasurement)Activator.CreateInstance(typeof(AverageMeasurement<>).MakeGenericType(measurementType),
                    Combine(measurementType, readings, AverageMath.Min, timestamp),
                    Combine(measurementType, readings, AverageMath.Average, timestamp),
                    Combine(measurementType, readings, AverageMath.Max, timestamp))!;
                // For example, a 10-minute period and a window starting 12:00 give an average at
                // 12:05.
                average.Timestamp = timestamp;
                average.Count = readings.Length;
                average.Period = AveragePeriod;
                // Readings are never empty, because each window holds at least one packet
                // measurement.
                average.Kind = readings.Last().Kind;

                // Any earlier average at this exact timestamp is deleted so that the recomputed
                // one replaces it.
                await tableStorage.DeleteRange(averageHandlerInfo, packet.SensorID, timestamp, timestamp).ConfigureAwait(false);
                averages.Add(average);
            }

            if (NextHandler != null)
                await NextHandler(averageHandlerInfo.CreatePacket(packet.SensorID, averages)).ConfigureAwait(false);
            return true;
        }

        /// <summary>
        /// A measurement whose numeric values are the given aggregate of the readings' values (NaN
        /// and missing values ignored); other values are those of the last reading.
        /// </summary>
        private static Measurement Combine(Type measurementType, Measurement[] readings, Func<IEnumerable<double>, double> aggregate, DateTime timestamp)
        {
            // The measurement type needs a public parameterless constructor.
            var result = (Measurement)Activator.CreateInstance(measurementType)!;
            var last = readings.Last();
            foreach (var property in measurementType.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(m => m.CanRead && m.CanWrite && m.GetIndexParameters().Length == 0))
            {
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                // The IsEnum test must come first: GetTypeCode returns an enum's underlying code,
                // so IsNumeric alone would average enums.
                if (type.IsEnum || !IsNumeric(type))
                {
                    property.SetValue(result, property.GetValue(last));
                    continue;
                }

                var values = readings.Select(m => property.GetValue(m)).Where(m => m != null).Select(Convert.ToDouble).ToArray();
                var value = aggregate(values);
                // On NaN, a nullable property becomes null and a non-nullable one keeps its
                // constructor default.
                if (double.IsNaN(value))
                {
                    if (property.PropertyType != type)
                        property.SetValue(result, null);
                    continue;
                }
                // Integer types are rounded to even, so an average of 2.5 stores 2 and 3.5 stores
                // 4.
                property.SetValue(result, Convert.ChangeType(type == typeof(double) || type == typeof(float) || type == typeof(decimal) ? value : Math.Round(value), type));
            }
            // Set last, because the property loop may have copied the last reading's timestamp.
            result.Timestamp = timestamp;
            return result;
        }

        private static bool IsNumeric(Type type) => Type.GetTypeCode(type) is TypeCode.Byte or TypeCode.SByte or TypeCode.Int16 or TypeCode.UInt16
            or TypeCode.Int32 or TypeCode.UInt32 or TypeCode.Int64 or TypeCode.UInt64 or TypeCode.Single or TypeCode.Double or TypeCode.Decimal;
    }
}
