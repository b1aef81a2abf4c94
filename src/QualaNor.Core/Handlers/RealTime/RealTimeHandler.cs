/*
 * Throttles incoming measurement packets into real-time updates and publishes them on a message
 * bus. Process publishes a RealTimeMeasurementPacket for every non-empty packet. It attaches
 * measurements only when the newest one from the last five minutes is more than a second past the
 * last one sent for the same sensor and handler, or when a sensor state is present. Those per-pair
 * timestamps live in a static dictionary shared by all instances. RealTimeMessageBusConsumer
 * subscribes to these packets and hands each to RealTimeHub, and RealTimeSubscription identifies a
 * sensor, time range and handler by a string key.
 */
using Sylenix;
using Sylenix.CS.Universal.Caching;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Foundatio.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Extensions;
using QualaNor.Core.SignalR.Hubs;
using QualaNor.Providers;
using QualaNor.TableStorage;
using System.Buffers.Binary;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Threading;

namespace QualaNor.Core.Handlers.RealTime;

public class RealTimeHandler : IPriorityMeasurementHandler
{
    /// <summary>
    /// Minimum gap between two updates that carry measurements, and also how far back from the
    /// newest value the attached subset reaches.
    /// </summary>
    private static readonly TimeSpan UPDATEPERIOD = TimeSpan.FromSeconds(1);
    /// <summary>
    /// Measurements older than this relative to now are not considered for delivery.
    /// </summary>
    private static readonly TimeSpan REALTIMEWINDOW = TimeSpan.FromMinutes(5);

    /// <summary>
    /// Static, so the throttle is per sensor and handler across all instances for the process
    /// lifetime; nothing here removes entries.
    /// </summary>
    private static readonly ThreadSafeDictionary<Guid, HandlerInfo, DateTime> lastUpdate =
        new ThreadSafeDictionary<Guid, HandlerInfo, DateTime>();

    private readonly IMessageBus messageBus;

    public Func<MeasurementPacket, Task>? NextHandler { get; set; }

    public RealTimeHandler(IMessageBus messageBus, IServiceProvider serviceProvider)
    {
        this.messageBus = messageBus;
    }

    public HandlerInfo GetHandlerInfo(HandlerInfo handlerInfo) =>
        new HandlerInfo(handlerInfo)
        {
            Name = $"RealTime",
            StorageType = typeof(RealTimeMeasurementPacket)
        };

    public static HandlerInfo _GetHandlerInfo(HandlerInfo handlerInfo) =>
        new HandlerInfo(handlerInfo)
        {
            Name = $"RealTime",
            StorageType = typeof(RealTimeMeasurementPacket)
        };

    private static ILogger log => LogHelper.GetLogger<RealTimeHandler>();

    public async Task<bool> Process(MeasurementPacket providerResult)
    {
        await Task.FromResult(false).ConfigureAwait(false);

        log.Trace($"Starting real time handler process...");
        var stopwatch = Stopwatch.StartNew();

        if (providerResult.Measurements.Any())
        {
            var currentwindow = DateTime.UtcNow.Add(-REALTIMEWINDOW);
            // A pair never seen yields MinValue, so its first recent measurement always passes the
            // throttle.
            var lastUpdated = lastUpdate.ContainsKey(providerResult.SensorID, providerResult.HandlerInfo) ? lastUpdate[providerResult.SensorID, providerResult.HandlerInfo] : DateTime.MinValue;

            var from = providerResult.Measurements.Min(m => m.Timestamp);
            DateTime to;
            IStorageEntity[] subset = null;

            // The nullable cast makes Max return null instead of throwing when no measurement
            // falls inside the window.
            var latest = providerResult.Measurements.Where(m => m.Timestamp > currentwindow)
                .Max(m => (DateTime?)m.Timestamp);

            var containsSessionState = providerResult.Measurements.Any(m => m is SensorState.SensorState);

            // Example: last sent at 10:00:00; a newest value at 10:00:00.8 is skipped unless a
            // sensor state is present, while 10:00:01.2 is sent.
            if (latest != null && (containsSessionState || latest > lastUpdated.Add(UPDATEPERIOD)))
            {
                lastUpdate[providerResult.SensorID, providerResult.HandlerInfo] = latest.Value;

                // The subset reaches one second back from the newest recent value; e.g. latest
                // 10:00:05 attaches every measurement stamped 10:00:04 or later.
                to = latest.Value.Add(-UPDATEPERIOD);
                subset = providerResult.Measurements.Where(m => m.Timestamp >= to).ToArray();
            }
            else
            {
                // Throttled or stale packets are still published, with null Measurements and To
                // set to the newest timestamp of the packet.
                to = providerResult.Measurements.Max(m => m.Timestamp);
            }

            var update = new RealTimeMeasurementPacket
            {
                HandlerInfo = GetHandlerInfo(providerResult.HandlerInfo),
                MeasurementsFrom = from,
                MeasurementsTo = to,
                LastMeasurement = latest ?? to,
                SensorID = providerResult.SensorID,
                Measurements = subset,
                PacketContainsAllUpdates = subset != null && subset.Length == providerResult.Measurements.Length
            };

            await messageBus.PublishAsync(update).ConfigureAwait(false);

            if (NextHandler != null)
            {
                // Not awaited, so this method neither waits for the next handler's task nor
                // observes its exceptions.
                NextHandler(update);
            }
        }

        log.Trace(m => m("Real time handler process finished ({0:0.00}ms).", stopwatch.Elapsed.TotalMilliseconds));

        // Returns true in every case, including empty packets, which publish nothing.
        return true;
    }
}

public class RealTimeMeasurementPacket : MeasurementPacket
{
    public bool PacketContainsAllUpdates { get; set; }
    public DateTime MeasurementsFrom { get; set; }
    public DateTime MeasurementsTo { get; set; }
    public DateTime LastMeasurement { get; set; }
}

public class RealTimeMessageBusConsumer : BackgroundService
{
    private readonly IMessageBus messageBus;

    public RealTimeMessageBusConsumer(IMessageBus messageBus)
    {
        this.messageBus = messageBus;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        // This method is called when the IHostedService starts.
        // It will typically be called when the application is
        // starting and will continue until the application has
        // started to shut down.

        await messageBus.SubscribeAsync<RealTimeMeasurementPacket>(update =>
        {
            log.Trace(m => m("Received real-time update for sensor {0} with {1} measurements.", update.SensorID, update.Measurements?.Length ?? 0));
            Core.SignalR.Hubs.RealTimeHub.Invoke(update);
        }, stoppingToken).ConfigureAwait(false);
    }

    private static ILogger log => LogHelper.GetLogger<RealTimeMessageBusConsumer>();
}

public class RealTimeSubscription
{
    public RealTimeSubscription(Guid sensorId, DateTime from, DateTime? to, HandlerInfo handler)
    {
        this.SensorId = sensorId;
        // Both bounds are converted to UTC, so the same instant given as local time produces the
        // same key.
        this.From = from.ToUniversalTime();
        this.To = to?.ToUniversalTime();
        this.Handler = handler;
    }

    public Guid SensorId { get; set; }
    public DateTime From { get; set; }
    public DateTime? To { get; set; }
    public HandlerInfo Handler { get; set; }

    public string ID => ToString();

    public override string ToString()
    {
        // The key is built from the handler text, the sensor ID and tick counts; an open-ended
        // subscription leaves out the To part.
        return To == null
            ? string.Format("{0} {1}_{2}", Handler, this.SensorId, this.From.Ticks)
            : string.Format("{0} {1}_{2}_{3}", Handler, this.SensorId, this.From.Ticks, this.To.Value.Ticks);
    }

    public override bool Equals(object obj)
    {
        // Equality compares these string keys, so it depends on how HandlerInfo formats itself.
        return (obj is RealTimeSubscription) && ToString().Equals(obj.ToString());
    }

    public override int GetHashCode()
    {
        // Hashes the same four members that the key is built from.
        return Tuple.Create(Handler, this.SensorId, this.From, this.To).GetHashCode();
    }
}
