using Sylenix.CS.Universal.Caching;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Classes.CachePolicy;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.EventTriggers;
using QualaNor.Providers;
using QualaNor.SensorTypes.Epd;
using QualaNor.TableStorage;
using System.Diagnostics;
using System.Linq.Expressions;

namespace QualaNor.Core.Handlers.SensorIdle;

/// <summary>
/// Restarts an idle countdown for each sensor idle event trigger of a sensor whenever the sensor
/// reports data. When the countdown expires, the event generator gets an idle measurement.
/// </summary>
public class SensorIdleHandler : IBatchedDeferredMeasurementHandler
{
    private readonly QualaNor.Core.Classes.CachePolicy.InMemoryCacheClient<MeasurementPacket> cacheHelper;

    public Func<MeasurementPacket, Task> NextHandler { get; set; }

    public SensorIdleHandler(SensorIdleCacheHelper sensorIdleCacheHelper, EventGeneratorHandler eventGeneratorHandler)
    {
        this.cacheHelper = sensorIdleCacheHelper;
        NextHandler = eventGeneratorHandler.Process;
    }

    public Task<bool> Process(MeasurementPacket measurementPacket)
    {
        return ProcessBatch([measurementPacket]);
    }

    public async Task<bool> ProcessBatch(IReadOnlyList<MeasurementPacket> packets)
    {
        // Packets without measurements are dropped here, so they never restart a sensor's idle
        // countdown.
        var packetsWithMeasurements = packets.Where(packet => packet.Measurements.Any()).ToArray();
        var sensorIds = packetsWithMeasurements.Select(packet => packet.SensorID).ToArray();

        using var coreDbContext = new CoreDbContext(Authentication.AuthContext.FullSystemAccess);
        var sensors = await coreDbContext.Sensors
            .Where(sensor => sensorIds.Contains(sensor.ID))
            .ToArrayAsync().ConfigureAwait(false);

        foreach (var packet in packetsWithMeasurements)
        {
            // A sensor missing from the database leaves this null, and its packet is skipped.
            DbModels.Sensor? sensor = null;
            foreach (var candidate in sensors)
            {
                if (candidate.ID == packet.SensorID)
                {
                    sensor = candidate;
                    break;
                }
            }

            if (sensor == null)
            {
                continue;
            }

            foreach (var trigger in coreDbContext.EventTriggers.ForSensor(sensor).OfType<SensorIdleEventTrigger>())
            {
                // Only triggers with a timeout set get a countdown.
                if (trigger.SensorIdleTimeout <= TimeSpan.Zero)
                {
                    continue;
                }

                //Cache the packet until the timeout elapses; on expiration an idle measurement is passed on to the event generator
                var cacheKey = $"{packet.SensorID}_{trigger.ID}";
                cacheHelper.Set(cacheKey, entry =>
                {
                    // The expiry callback reports the sensor idle for this trigger only.
                    entry.RegisterExpiredCallback((sender, args) => NextHandler?.Invoke(GetHandlerInfo(packet.HandlerInfo).CreatePacket(packet.SensorID,
                        new SensorIdleMeasurement { Timestamp = DateTime.UtcNow, Delay = trigger.SensorIdleTimeout, TriggerId = trigger.ID })));
                    return packet;
                }, trigger.SensorIdleTimeout.TotalSeconds);
            }
        }
        // This always returns true, even when nothing was cached.
        return true;
    }

    public HandlerInfo GetHandlerInfo(HandlerInfo handlerInfo) =>
        new HandlerInfo(handlerInfo)
        {
            Name = $"{handlerInfo.Name}_SensorIdle",
            StorageType = typeof(SensorIdleMeasurement),
        };
}

public class SensorIdleMeasurement : Measurement
{
    public TimeSpan Delay { get; set; }
    public Guid TriggerId { get; set; }
}
