/*
 * Fans each measurement packet out to the queue processor of every endpoint the monitor currently
 * tracks. It also defines the outbound queue names and the stored item type. GetHandlerInfo pairs
 * a queue name with OutboundQueueItem as its storage type.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using QualaNor.TableStorage;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace QualaNor.Core.Handlers {
    public class OutboundQueueHandler : IDeferredMeasurementHandler {
        private readonly OutboundEndpointMonitor outboundEndpointMonitor;

        static ILogger log => LogHelper.GetLogger<OutboundQueueHandler>();

        public OutboundQueueHandler(OutboundEndpointMonitor outboundEndpointMonitor) {
            this.outboundEndpointMonitor = outboundEndpointMonitor;
        }

        public Func<MeasurementPacket, Task>? NextHandler { get; set; }

        public async Task<bool> Process(MeasurementPacket handlerResult) {
            // ToArray snapshots the processors, so endpoints added or removed by a concurrent save
            // don't disturb this loop. Writes run one after another, and an exception from one
            // stops the rest.
            foreach (var queueProcessor in outboundEndpointMonitor.ActiveProcessors.ToArray()) {
                await queueProcessor.Write(handlerResult).ConfigureAwait(false);
            }

            // Returns true even when no endpoints are active, because an empty snapshot just skips
            // the loop.
            return true;
        }
    }

    public static class OutboundQueueHandlerInfo {
        public const string DEFAULT_QUEUE_NAME = "OutboundQueue";
        public const string ALARMED_QUEUE_NAME = "OutboundQueue_Alarmed";
        public const string FAILED_QUEUE_NAME = "OutboundQueue_Failed";

        public static HandlerInfo GetHandlerInfo(string queueName) {
            var handlerInfo = new HandlerInfo();
            handlerInfo.Name = queueName;
            handlerInfo.StorageType = typeof(OutboundQueueItem);
            return handlerInfo;
        }
    }

    public class OutboundQueueItem : IStorageEntity {
        public DateTime Timestamp { get; set; }
        public Guid SensorId { get; set; }
        public DateTime MeasurementTimestamp { get; set; }

        public string? FailureReason { get; set; }
        public bool IsAlarmed { get; set; }
    }
}
