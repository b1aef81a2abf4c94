/*
 * Ties a subscription id to one sensor and republishes each batch of measurements received for it
 * as a measurement-received event tagged with the sensor's serial number and type.
 */
using BraviTra.Core.ViewModels.Server;
using System.Collections.Generic;
using System.Linq;

namespace BraviTra.Core.SignalR.Subscriptions
{
    public class RealTimeClientSubscription
    {
        public RealTimeClientSubscription(string subscriptionId, Sensor sensor)
        {
            ID = subscriptionId;
            Sensor = sensor;
        }

        public string ID
        {
            get;
        }

        public Sensor Sensor
        {
            get;
        }

        public void OnMeasurementsReceived(IEnumerable<QualaNor.Providers.Measurement> measurements)
        {
            // A null or empty batch raises nothing; otherwise the sequence is copied to an array
            // for the event arguments.
            if (measurements != null && measurements.Any())
            {
                var measurementReceivedEventArgs = new QualaNor.Providers.MeasurementReceivedEventArgs(Sensor.SerialNo, Sensor.SensorType, measurements.ToArray());
                Telemetry.TelemetryUtilities.InvokeMeasurementReceived(null, measurementReceivedEventArgs);
            }
        }
    }
}
