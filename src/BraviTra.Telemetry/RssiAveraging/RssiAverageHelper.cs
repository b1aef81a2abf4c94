using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace BraviTra.Telemetry.RssiAveraging
{
    /// <summary>
    /// Manages the average of captured RSSI measurements.
    /// </summary>
    public class RssiAverageHelper
    {
        /// <summary>
        /// Keeps at most the last 12 readings, so the average is a moving mean over them.
        /// </summary>
        const int MAX_RSSIMEASUREMENT_CAPACITY = 12;

        /// <summary>
        /// The number of Rssi measurements required to consider the average as "accurate".
        /// </summary>
        const int MIN_VALID_RSSIMEASUREMENT_COUNT = 6;
        private ConcurrentQueue<byte> rssiMeasurements = new ConcurrentQueue<byte>();

        public RssiAverageHelper()
        {
            MaxRssiMeasurementsCapacity = MAX_RSSIMEASUREMENT_CAPACITY;
        }

        public int MaxRssiMeasurementsCapacity { get; set; }

        public IReadOnlyCollection<byte> GetMeasurements()
        {
            return rssiMeasurements.ToArray();
        }

        /// <summary>
        /// Determines whether this instance can calculate the average.
        /// </summary>
        public virtual bool IsValid()
        {
            // True once 6 or more readings are held.
            bool valid = rssiMeasurements.Count >= MIN_VALID_RSSIMEASUREMENT_COUNT;
            return valid;
        }

        /// <summary>
        /// Gets the average RSSI of the measurements captured so far.
        /// </summary>
        public double GetAverageRssi()
        {
            // An empty queue yields 0.0 instead of letting Average throw.
            var perc = 0.0d;
            if (rssiMeasurements.Any())
            {
                // Example: readings 40, 50 and 60 give 50.0.
                perc = rssiMeasurements.Select(m => (double)m).Average();
            }
            return perc;
        }

        /// <summary>
        /// Adds the specified RSSI measurement to the collection.
        /// </summary>
        public void AddRssiMeasurement(byte rssi)
        {
            rssiMeasurements.Enqueue(rssi);

            // Once the queue is full, each add drops the oldest reading. Example: with 12 held,
            // adding a 13th removes the first. Lowering the capacity shrinks the queue by only one
            // per add.
            if (rssiMeasurements.Count > MaxRssiMeasurementsCapacity)
            {
                rssiMeasurements.TryDequeue(out var _);
            }
        }

        /// <summary>
        /// Clears the RSSI measurements.
        /// </summary>
        public void ClearRssiMeasurements()
        {
            rssiMeasurements.Clear();
        }
    }
}
