using Sylenix.CS.Models;
using Sylenix.CS.Universal.Tasks;
using System;
using Sylenix.IO.Ports.ComPort;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;

namespace BraviTra.Telemetry
{
    /// <summary>
    /// Lets the user know what state the telemetry receiver per port is in.
    /// </summary>
    public class TelemetryReceiverStatusHandler : NotifyPropertyChanged, IDisposable
    {
        // Needed for providing the status of the telemetry receiver.
        private readonly SlidingTask measurementReceivedSlidingTask;

        // Needed to log.
        static ILogger log => LogHelper.GetLogger<TelemetryReceiverStatusHandler>();

        public TelemetryReceiverStatusHandler(Port port)
        {
            Port = port;
            // The callback runs once a minute passes without Reset. OnMeasurementReceived calls
            // Reset, so a minute without measurements turns Connected into Waiting.
            measurementReceivedSlidingTask = new SlidingTask(() =>
            {
                try
                {
                    // Only Connected is demoted. Other states, set by the wrapper from the
                    // receiver, are left as they are.
                    if (TelemetryReceiverStatus == TelemetryReceiverStatus.Connected)
                    {
                        TelemetryReceiverStatus = TelemetryReceiverStatus.Waiting;
                    }
                }
                catch (Exception exception)
                {
                    // Errors are logged here so a failing status change does not escape the timer
                    // callback.
                    log.Error(m => m("Unable to change telemetry status"), exception);
                }
            }, TimeSpan.FromMinutes(1));
            AttachPropertyChanged<TelemetryReceiverStatusHandler>(m => m.TelemetryReceiverStatus, OnTelemetryReceiverStatusChanged);
        }

        public void Dispose()
        {
            measurementReceivedSlidingTask.Dispose();
            DetachPropertyChanged<TelemetryReceiverStatusHandler>(m => m.TelemetryReceiverStatus, OnTelemetryReceiverStatusChanged, false);
        }

        #region Public Properties
        /// <summary>
        /// The port associated with the telemetry receiver.
        /// </summary>
        public Port Port { get; }
        #endregion

        #region Notifier Properties
        private TelemetryReceiverStatus telemetryReceiverStatus;
        public TelemetryReceiverStatus TelemetryReceiverStatus
        {
            get { return telemetryReceiverStatus; }
            // The setter is public because the wrapper copies the receiver's own status here,
            // alongside the timer and OnMeasurementReceived.
            set { SetProperty(ref telemetryReceiverStatus, value); }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Invokes when a measurement has been received.
        /// </summary>
        public void OnMeasurementReceived()
        {
            // Every measurement marks the receiver Connected and restarts the one-minute window.
            TelemetryReceiverStatus = TelemetryReceiverStatus.Connected;
            measurementReceivedSlidingTask.Reset();
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Invokes when the value of <see cref="TelemetryReceiverStatus"/> has changed.
        /// </summary>
        private void OnTelemetryReceiverStatusChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            log.Debug(m => m("Telemetry receiver status on {0} has changed to {1}. (portNo: {2})", Port.DisplayName, TelemetryReceiverStatus, Port.Descriptor));
        }
        #endregion
    }
}
