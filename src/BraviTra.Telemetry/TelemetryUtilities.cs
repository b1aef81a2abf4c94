using QualaNor.Providers;
using System;
using Sylenix.Telemetry;

namespace BraviTra.Telemetry
{
    public static class TelemetryUtilities
    {
        /// <summary>
        /// This is a static event, so subscribers stay reachable until they unsubscribe.
        /// </summary>
        public static event EventHandler<MeasurementReceivedEventArgs> MeasurementReceived;

        /// <summary>
        /// Filters the telemetry receiver's measurements.
        /// This is typically used for filtering powerline noise or corrupted measurements.
        /// Returns <see langword="true"/> when the measurement should be passed on.
        /// </summary>
        public static Func<ITelemetryReceiver, MeasurementReceivedEventArgs, bool> Filter { get; set; }

        /// <summary>
        /// A null Filter passes every measurement. When Filter returns false, no subscriber sees
        /// the measurement. The sender is the receiver, which monitors compare by reference.
        /// </summary>
        public static void InvokeMeasurementReceived(ITelemetryReceiver telemetryReceiver, MeasurementReceivedEventArgs args)
        {
            bool passed = Filter == null || Filter.Invoke(telemetryReceiver, args);

            if(passed)
            {
                MeasurementReceived?.Invoke(telemetryReceiver, args);
            }
        }
    }
}
