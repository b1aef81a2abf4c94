using Sylenix.CS.Universal.Caching;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Classes.CachePolicy;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Handlers.Alerts;
using QualaNor.Providers;
using QualaNor.SensorTypes.Epd;
using QualaNor.TableStorage;
using System.Diagnostics;
using System.Linq.Expressions;

namespace QualaNor.Core.Handlers.SensorIdle;

/// <summary>
/// Restarts an idle countdown for each sensor rule of type SensorWithoutPackets whenever the sensor
/// reports data. When the countdown expires, the alert chain is run.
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

        using var coreDbContext = new CoreDbContext();
        var sensors = await coreDbContext.Sensors
            .Include(sensor => sensor.SensorProfile)
            .ThenInclude(profile => profile!.SensorProfileAlertRules)
            .ThenInclude(rule => rule.AlertRule)
            .Include(sensor => sensor.SensorProfile!.SensorProfileAlertRules)
            .ThenInclude(rule => rule.BindToMeasurementTypes)
            .Include(sensor => sensor.SensorProfile!.SensorProfileAlertRules)
            .ThenInclude(rule => rule.CustomMessageTemplate)
            .Where(sensor => sensorIds.Contains(sensor.Id))
            .ToArrayAsync().ConfigureAwait(false);

        foreach (var packet in packetsWithMeasurements)
        {
            // A sensor missing from the database leaves this null, and its packet is skipped.
            DbModels.Sensor? sensor = null;
            foreach (var candidate in sensors)
            {
                if (candidate.Id == packet.SensorID)
                {
                    sensor = candidate;
                    break;
                }
            }

            var profileAlertRules = sensor?.SensorProfile?.SensorProfileAlertRules;
            if (profileAlertRules == null)
            {
                continue;
            }

            foreach (var profileAlertRule in profileAlertRules)
            {
                // Only rules of the no-packets type that have a delay set get a countdown.
                if (profileAlertRule.AlertRule.AlertRuleType != AlertRuleType.SensorWithoutPackets || profileAlertRule.DelayValueMinutes == null)
                {
                    continue;
                }

                //Cache the packet until the delay elapses; on expiration it is passed on to the alert processors
                var cacheKey = $"{packet.SensorID}_{profileAlertRule.Id}";
                // The delay is converted from minutes with ×60, so a 15-minute rule passes 900.
                cacheHelper.Set(cacheKey, entry =>
                {
                    // The expiry callback forwards the packet captured for this key, not any later
                    // one.
                    entry.RegisterExpiredCallback((sender, args) => NextHandler?.Invoke(packet));
                    return packet;
                }, profileAlertRule.DelayValueMinutes.Value * 60);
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
