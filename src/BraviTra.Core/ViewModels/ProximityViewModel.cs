using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BraviTra.Core.Models;
using BraviTra.Core.Net;
using BraviTra.Core.SignalR;
using BraviTra.Core.ViewModels.Abstractions;
using BraviTra.Telemetry;
using Microsoft.Extensions.Logging;
using QualaNor.Providers;
using Sylenix.Logging;

namespace BraviTra.Core.ViewModels
{
    /// <summary>
    /// Proximity page: one row per sensor heard over local telemetry that the server knows, and the
    /// timed proximity session over those rows.
    /// </summary>
    public class ProximityViewModel : MonitoringPageViewModel<ProximityRowViewModel>
    {
        private static ILogger log => LogHelper.GetLogger<ProximityViewModel>();

        /// <summary>Sensors being looked up on the server, so one sensor is never added twice.</summary>
        private readonly HashSet<(Guid, string)> pendingSensors = new();
        private bool isLoaded;

        public ProximityViewModel(MasterPageViewModel masterPageViewModel)
            : base(masterPageViewModel)
        {
            ProximitySession = new ProximitySession(this);
            TelemetryUtilities.MeasurementReceived += OnMeasurementReceived;
        }

        public ProximitySession ProximitySession { get; }

        public override bool IsLoaded => isLoaded;

        public override void Dispose()
        {
            TelemetryUtilities.MeasurementReceived -= OnMeasurementReceived;
            base.Dispose();
        }

        /// <summary>
        /// The rows come from telemetry, not from the server; once connected, any stored session is
        /// sent on.
        /// </summary>
        protected override Task LoadRows(CollectionChangedClient collectionChangedClient)
        {
            isLoaded = true;
            SendPropertyChanged(nameof(IsLoaded));
            ProximitySession?.OnServerConnected();
            return Task.CompletedTask;
        }

        private async void OnMeasurementReceived(object sender, MeasurementReceivedEventArgs e)
        {
            var key = (e.SensorType.ID, e.SerialNo);
            try
            {
                if (ServerStatus != ServerStatus.Connected
                    || Rows.Any(r => r.Sensor?.SensorTypeId == e.SensorType.ID && r.Sensor?.SerialNo == e.SerialNo))
                {
                    return;
                }

                lock (pendingSensors)
                {
                    if (!pendingSensors.Add(key))
                    {
                        return;
                    }
                }

                var sensor = await Client.FindSensor(e.SensorType.ID, e.SerialNo).ConfigureAwait(false);
                // A sensor the server does not know gets no row.
                if (sensor is null)
                {
                    return;
                }

                var row = new ProximityRowViewModel(sensor)
                {
                    CurrentMeasurement = e.Measurements.OrderByDescending(m => m.Timestamp).FirstOrDefault(),
                };
                Rows.Add(row);
                ProximitySession.HandleSessionForRow(row);
            }
            catch (Exception ex)
            {
                log.Error(m => m("Unable to add a proximity row for {0} {1}.", e.SensorType?.Name, e.SerialNo), ex);
            }
            finally
            {
                lock (pendingSensors)
                {
                    pendingSensors.Remove(key);
                }
            }
        }
    }
}
