/*
 * Computes averaged measurements per sensor over a fixed period, with storage described by a
 * derived HandlerInfo, and NextHandler starts out as the storage insert. Process and
 * RecalculateAverages both run inside a per-sensor async lock, so live packets and a recalculation
 * for the same sensor and period never overlap. A recalculation deletes stored averages from the
 * start of the affected window, then replays the raw measurements from that point in chunks.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Sylenix;
using Sylenix.CS.Universal.Classes.Async;
using Sylenix.Logging;
using QualaNor.Providers;
using QualaNor.Providers.Custom;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Models;
using QualaNor.TableStorage;

namespace QualaNor.Core.Handlers.Averaging
{
    public partial class AverageHandler : IAverageHandler
    {
        private readonly ITableStorage tableStorage;
        private static ILogger log => LogHelper.GetLogger<AverageHandler>();

        /// <summary>
        /// The dictionary is static, so every handler instance shares it. It is keyed by sensor and
        /// period, so handlers with different periods for one sensor don't block each other, and
        /// entries are only added.
        /// </summary>
        private static readonly ConcurrentDictionary<(Guid sensorId, TimeSpan averagePeriod), AsyncLock> ASYNC_LOCK_CACHE = new();

        public Func<MeasurementPacket, Task> NextHandler { get; set; }

        public TimeSpan AveragePeriod { get; }

        public AverageHandler(ITableStorage tableStorage, AveragePeriod averagePeriod)
        {
            this.tableStorage = tableStorage;
            this.AveragePeriod = averagePeriod.ToTimeSpan();

            NextHandler = tableStorage.Insert;
        }

        public HandlerInfo GetHandlerInfo(HandlerInfo handlerInfo)
        {
            return GetHandlerInfo(handlerInfo, AveragePeriod);
        }

        public static HandlerInfo GetHandlerInfo(SensorType sensorType, TimeSpan averagePeriod)
        {
            return GetHandlerInfo(sensorType.ToHandlerInfo(), averagePeriod);
        }

        public static HandlerInfo GetHandlerInfo(HandlerInfo handlerInfo, TimeSpan averagePeriod)
        {
            var averageStorageType = typeof(AverageMeasurement<>).MakeGenericType(handlerInfo.ProviderMeasurementType);

            // Copies the source info and gives it its own name and storage type: for a 15-minute
            // period the name ends in "_Average_15".
            var result = new HandlerInfo(handlerInfo)
            {
                Name = $"{handlerInfo.Name}_Average_{averagePeriod.TotalMinutes}",
                StorageType = averageStorageType
            };

            return result;
        }

        public async Task<bool> Process(MeasurementPacket packet)
        {
            using (await AcquireSensorLockAsync(packet.SensorID).ConfigureAwait(false))
                return await ProcessInternal(packet).ConfigureAwait(false);
        }

        public async Task RecalculateAverages(SensorType sensorType, Guid sensorId, DateTime from)
        {
            var averageWindowStart = GetAverageWindowStart(from);
            var sensorTypeHandlerInfo = sensorType.ToHandlerInfo();
            var averageHandlerInfo = GetHandlerInfo(sensorTypeHandlerInfo);

            using (await AcquireSensorLockAsync(sensorId).ConfigureAwait(false))
            {
                // Existing averages from the window start onward are removed first, so the replay
                // below rebuilds them from the raw data.
                await tableStorage.DeleteRange(averageHandlerInfo, sensorId, averageWindowStart, default).ConfigureAwait(false);

                await foreach (var result in tableStorage.SelectChunks(sensorTypeHandlerInfo, sensorId, averageWindowStart, default, 1000).ConfigureAwait(false))
                {
                    var packet = new MeasurementPacket
                    {
                        SensorID = sensorId,
                        HandlerInfo = sensorTypeHandlerInfo,
                        Measurements = result.ToArray()
                    };

                    // Calls ProcessInternal rather than Process because the sensor lock is already
                    // held here, and Process would try to take it again.
                    await this.ProcessInternal(packet).ConfigureAwait(false);
                }
            }
        }

        public DateTime GetAverageWindowStart(DateTime dateTime)
        {
            var avePeriodTicks = AveragePeriod.Ticks;

            var dtRounded = dateTime.Round(avePeriodTicks);

            // Half a period is subtracted from the rounded time: with a 15-minute period and a
            // rounded value of 10:15, the start is 10:07:30.
            var halfAvePeriodTicks = avePeriodTicks / 2;
            var ticks = dtRounded.Ticks - halfAvePeriodTicks;

            // Clamping keeps times near DateTime.MinValue from producing negative ticks, which the
            // DateTime constructor rejects.
            ticks = Math.Max(DateTime.MinValue.Ticks, ticks);

            var result = new DateTime(ticks, dateTime.Kind);

            return result;
        }

        public override string ToString()
        {
            return $"AverageHandler ({AveragePeriod.ToFriendlyString("0")})";
        }

        private async Task<IDisposable> AcquireSensorLockAsync(Guid sensorId)
        {
            var asyncLock = ASYNC_LOCK_CACHE.GetOrAdd((sensorId, this.AveragePeriod), _ => new AsyncLock());

            var disposable = await asyncLock.LockAsync().ConfigureAwait(false);

            return disposable;
        }
    }
}
