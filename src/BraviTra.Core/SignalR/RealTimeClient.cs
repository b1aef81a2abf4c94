/*
 * Subscribes to per-sensor real-time measurements and delivers them to RealTimeClientSubscription
 * objects. SubscribeToMostRecent ensures the connection, POSTs the sensor ID, start time and
 * connection ID to Sensors/SubscribeToMostRecent, and stores a subscription under the ID the
 * server returns. The RealTimeHub's RealTimeUpdate handler matches each packet to a stored
 * subscription by ID and sensor. It then hands over either the measurements carried in the packet
 * or, when the packet says it is incomplete, measurements fetched from Sensors/GetDataHistory.
 * UnsubscribeFromMostRecent drops the subscription locally and then tells the hub.
 */
using System.Threading.Tasks;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Linq;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using BraviTra.Core.SignalR.Subscriptions;
using BraviTra.Core.ViewModels.Server;
using QualaNor.Providers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Security;
using System.Net.WebSockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using LogHelper = Sylenix.Logging.LogHelper;

namespace BraviTra.Core.SignalR;

public class RealTimeClient : SignalRClient {
    private readonly HttpClient httpClient;
    private readonly ThreadSafeHashSet<RealTimeClientSubscription> subscriptions;

    private static ILogger log => LogHelper.GetLogger<RealTimeClient>();

    public RealTimeClient(Uri serverUri, string authState, HttpClient client, string allowCertificateWithThumbprint) :
        base(serverUri, "RealTimeHub",
            authState, allowCertificateWithThumbprint, connectionBuilder => connectionBuilder
                .AddNewtonsoftJsonProtocol(options => {
                    SerializationConfig.ConfigureDefaultSerializerSettings(options.PayloadSerializerSettings);
                })) {
        this.httpClient = client;
        this.subscriptions = new ThreadSafeHashSet<RealTimeClientSubscription>();

        // The async handler catches every exception and logs it with the subscription ID, so a
        // failed history fetch or a bad packet does not escape the handler.
        this.handlers.Add(this.connection.On<string, RealTimeMeasurementPacket>("RealTimeUpdate",
            async (subscriptionId, packet) => {
                try {
                    // Matches on the sensor as well as the subscription ID, so a packet whose
                    // SensorID differs from the subscription's sensor is treated as unmatched and
                    // only logged.
                    if (this.subscriptions.Any(
                            m => m.ID == subscriptionId && m.Sensor.ID == packet.SensorID,
                            out var subscription)) {
                        // An incomplete packet triggers a fetch of the full MeasurementsFrom to
                        // MeasurementsTo range for the packet's sensor, and the packet's own
                        // measurements are not used.
                        if (packet.PacketContainsAllUpdates == false) {
                            log.Trace(
                                m => m(
                                    "A real-time update that doesn't contain all measurements has been received for {0}. The measurements will be requested from the server. (sensorId: {1})",
                                    subscription.Sensor,
                                    subscription.Sensor.ID));

                            // Asks for the one sensor's history; ToDate is MeasurementsTo plus one
                            // millisecond, so for a MeasurementsTo of 10:00:00.000 it is
                            // 10:00:00.001, and a measurement stamped exactly at MeasurementsTo
                            // still lies before the upper bound.
                            var request = new DataHistoryRequest {
                                SensorIds = new[] { packet.SensorID },
                                FromDate = packet.MeasurementsFrom,
                                ToDate = packet.MeasurementsTo.AddMilliseconds(1)
                            };
                            var requestUri = new Uri(this.serverUri, "Sensors/GetDataHistory");
                            var json = await this.httpClient.PostJson(requestUri, request, cts.Token)
                                .ConfigureAwait(false);

                            // Parses the reply with a fresh settings object given the same
                            // defaults as the hub protocol.
                            JsonSerializerSettings jsonSettings =
                                SerializationConfig.ConfigureDefaultSerializerSettings(new JsonSerializerSettings());
                            var measurements =
                                JsonConvert.DeserializeObject<IEnumerable<Measurement>>(json, jsonSettings);

                            subscription.OnMeasurementsReceived(measurements!);
                        }
                        else {
                            if (packet.Measurements != null) {
                                // OfType keeps only the Measurement entries and drops nulls.
                                var measurements = packet.Measurements.OfType<Measurement>();

                                log.Trace(
                                    m => m(
                                        "A real-time update has been received for {0}. (timestamp: {1}, sensorId: {2})",
                                        subscription.Sensor, measurements.FirstOrDefault()?.Timestamp,
                                        subscription.Sensor.ID));

                                subscription.OnMeasurementsReceived(measurements);
                            }
                            else
                                log.Warn(m => m("The 'RealTimeUpdate' packet contains null measurements. (subscriptionId: {0})",
                                    subscription.ID));
                        }
                    }
                    else
                        log.Warn(m =>
                            m("Unable to find a matching subscription for the RealTimeUpdate event that has been received with subscription ID '{0}'.",
                                subscriptionId));
                }
                catch (Exception ex) {
                    log.Error(
                        m => m("An error occurred when processing a RealTimeUpdate event for subscription with ID '{0}'.",
                            subscriptionId), ex);
                }
            }));
    }

    /// <summary>
    /// Removes the local subscription before telling the hub, so updates that still arrive for it
    /// are logged as unmatched rather than delivered.
    /// </summary>
    public async Task UnsubscribeFromMostRecent(RealTimeClientSubscription subscription) {
        this.subscriptions.Remove(subscription);
        await Invoke("Unsubscribe", subscription.ID).ConfigureAwait(false);
    }

    public async Task<RealTimeClientSubscription> SubscribeToMostRecent(Sensor sensor, DateTime from) {
        if (sensor == null)
            throw new ArgumentNullException(nameof(sensor),
                "Subscribing to real time measurements requires a non-null sensor.");

        log.Debug(m => m("Subscribing to most recent updates for {0}... (sensorId: {1})", sensor, sensor.ID));

        // Throws before anything is posted when no connection can be established.
        if (!await this.EnsureConnection().ConfigureAwait(false))
            throw new Exception("A connection to the SignalR server couldn't be established.");

        var requestUri = new Uri(this.serverUri, "Sensors/SubscribeToMostRecent");
        var request = new DataHistoryRequest {
            SensorIds = new[] { sensor.ID },
            FromDate = from,
            ConnectionId = ConnectionId
        };
        var response = await this.httpClient.PostJson<RealTimeSubscriptionResponse[]>(requestUri, request,
            this.cts.Token).ConfigureAwait(false);

        // The request names one sensor, and Single requires exactly one entry in the reply,
        // throwing when the server returns none or several; only that entry's SubscriptionId is
        // used.
        var subscription = new RealTimeClientSubscription(response.Single().SubscriptionId, sensor);
        // Stored only after the reply, so RealTimeUpdate packets that arrive before this line are
        // logged as unmatched.
        this.subscriptions.Add(subscription);

        log.Debug(m => m("Subscribed to most recent updates for {0}. (sensorId: {1})", sensor, sensor.ID));

        return subscription;
    }

    /// <summary>
    /// Only SubscriptionId is read; ItemTypeNameHandling on Items lets each array element carry its
    /// own type name, so subtypes of Measurement can be restored.
    /// </summary>
    private class RealTimeSubscriptionResponse {
        public Guid SensorId { get; set; }
        public string SubscriptionId { get; set; } = null!;

        [JsonProperty(ItemTypeNameHandling = TypeNameHandling.Objects)]
        public Measurement[] Items { get; set; } = null!;
    }
}
