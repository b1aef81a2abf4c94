/*
 * Keeps one RSSI averaging helper for each pair of sensor type ID and serial number, creating it
 * through CreateHelper when a pair is first looked up, and exposes a process-wide shared instance
 * through Current.
 */
using Sylenix.CS.Universal.Concurrency;
using QualaNor.Providers;
using System;

namespace BraviTra.Telemetry.RssiAveraging
{
    /// <summary>
    /// Manages a dictionary of <see cref="RssiAverageHelper" /> objects.
    /// </summary>
    public class RssiAverageDictionary
    {
        private readonly ThreadSafeDictionary<(Guid sensorTypeId, string serialNo), RssiAverageHelper> sensorTypeSerialNoAverageHelpers;

        public RssiAverageDictionary()
        {
            sensorTypeSerialNoAverageHelpers = new ThreadSafeDictionary<(Guid sensorTypeId, string serialNo), RssiAverageHelper>();
        }

        public static RssiAverageDictionary Current { get; } = new RssiAverageDictionary();

        public RssiAverageHelper GetHelper(Guid sensorTypeId, string serialNo)
        {
            return sensorTypeSerialNoAverageHelpers.GetOrAdd((sensorTypeId, serialNo), k =>
            {
                return CreateHelper();
            });
        }

        public double? GetAverageRssiOrDefault(Guid sensorTypeId, string serialNo)
        {
            var ah = GetHelper(sensorTypeId, serialNo);
            // Returns null until the helper has enough readings to be valid; looking up an unknown
            // pair still adds an empty helper to the dictionary.
            return ah.IsValid() ? ah.GetAverageRssi() : null;
        }

        /// <summary>
        /// Overridable so a subclass can supply a differently configured helper for each new key.
        /// </summary>
        protected virtual RssiAverageHelper CreateHelper()
        {
            return new RssiAverageHelper();
        }
    }
}
