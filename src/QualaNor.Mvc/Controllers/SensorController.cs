/*
 * Exposes HTTP POST actions for sensors on top of the generic asset controller. Listing, filtering
 * and saving go through the base class with sensor-typed requests, while measurement and state
 * reads go to table storage. Each measurement and state action first resolves its sensors with
 * FindSensors. For each sensor it then builds handler info from the sensor type, optionally
 * subscribes the request's SignalR connection through RealTimeHub, and reads the matching rows
 * from storage. Open telemetry events are subscribed through the injected SensorEventSubscriptions
 * and queried from the database context.
 */
using QualaNor.Core;
using QualaNor.Core.DbModels;
using Sylenix.CS.Attributes;
using QualaNor.Mvc.Controllers.Abstractions;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.Filters;
using QualaNor.Core.Handlers.RealTime;
using QualaNor.Core.Handlers.SensorState;
using QualaNor.Core.SignalR;
using QualaNor.Core.SignalR.Hubs;
using QualaNor.Modules.MeltaVio.Services;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Models;
using QualaNor.Providers;
using QualaNor.TableStorage;

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// Empty subclass that fixes the generic asset view model to Sensor, giving the sensor actions
    /// a concrete type; the three request classes below follow the same pattern.
    /// </summary>
    [JSViewModel]
    public class SensorIndexRowViewModel : AssetIndexRowViewModel<Sensor>
    {
    }

    [JSViewModel]
    public class SensorSaveRequest : AssetSaveRequest<Sensor>
    {
    }

    [JSViewModel]
    public class SensorSaveRangeRequest : AssetSaveRangeRequest<Sensor>
    {
    }

    [JSViewModel]
    public class SensorSaveBatchRequest : AssetSaveBatchRequest<Sensor>
    {
    }

    /// <summary>
    /// Sensor endpoints: the asset actions for sensors, their stored measurements, and the
    /// real-time and event subscriptions of a SignalR connection.
    /// </summary>
    public class SensorsController : AssetsController<Sensor, SensorIndexFilter>
    {
        /// <summary>
        /// Source of the stored measurement and state rows read by the history and subscription
        /// actions.
        /// </summary>
        private readonly ITableStorage tableStorage;
        /// <summary>
        /// Registers SignalR connections for a sensor's open events; within this class only
        /// SubscribeToActiveEvents uses it.
        /// </summary>
        private readonly SensorEventSubscriptions sensorEventSubscriptions;

        public SensorsController(CoreDbContext dbContext, BatchMoveRecordManager batchMoveRecordManager, LabelPrinterManager labelPrinterManager,
            ITableStorage tableStorage, SensorEventSubscriptions sensorEventSubscriptions)
            : base(dbContext, batchMoveRecordManager, labelPrinterManager)
        {
            this.tableStorage = tableStorage;
            this.sensorEventSubscriptions = sensorEventSubscriptions;
        }

        /// <summary>
        /// Points the base class's queries at the sensor table.
        /// </summary>
        protected override IQueryable<Sensor> DbSet => db.Sensors;

        [HttpPost]
        public Task<ApiResponse<PagingResponse<SensorIndexRowViewModel>>> GetFilteredSensors(PagingRequest<Sensor, SensorIndexFilter> request, CancellationToken cancellationToken)
        {
            return GetFilteredAssets<SensorIndexRowViewModel>(request, cancellationToken);
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<Sensor>> GetSensors(SensorIndexFilter filter)
        {
            // The filter must not be null, because GetExpression is called on it directly; the
            // filter and its expression are both passed on.
            return GetManyWhere(filter, filter.GetExpression());
        }

        [HttpPost]
        public Task<ApiResponse> Save(SensorSaveRequest request)
        {
            // These sensor-typed wrappers let model binding build SensorSaveRequest and its range
            // and batch forms, then hand off to the base save logic.
            return base.Save(request);
        }

        [HttpPost]
        public Task<ApiResponse> SaveRange(SensorSaveRangeRequest request)
        {
            return base.SaveRange(request);
        }

        [HttpPost]
        public Task<ApiResponse> SaveBatch(SensorSaveBatchRequest request)
        {
            return base.SaveBatch(request);
        }

        /// <summary>
        /// The issue records of the sensor that are not returned yet.
        /// </summary>
        [HttpPost]
        public ApiResponse<ObservableResponse<IssueReturnRecord>> GetIssuedRecords(ApiObservableGetter getter)
        {
            // Records match when AssetId equals the getter's entity ID and DateReturned has no
            // value; the getter both returns them and subscribes to their changes.
            return ApiResponseBuilder.Create(() =>
                getter.GetResponseAndSubscribe(db, m => m.IssueReturnRecords, m => m.AssetId == getter.EntityId && !m.DateReturned.HasValue));
        }

        /// <summary>
        /// The stored measurements of the sensors in the range, oldest first.
        /// </summary>
        [HttpPost]
        public async Task<IEnumerable<IStorageEntity>> GetDataHistory(DataHistoryRequest request)
        {
            var result = new List<IStorageEntity>();
            // Sensors are read one at a time and each read is awaited in turn, so rows come
            // grouped by sensor in FindSensors order.
            foreach (var sensor in FindSensors(request))
            {
                // MaxResults caps each sensor's read, not the total: three sensors with MaxResults
                // 100 can return up to 300 rows.
                result.AddRange(await tableStorage.Select(sensor.SensorType.ToHandlerInfo(), sensor.ID, request.FromDate, request.ToDate, take: request.MaxResults).ConfigureAwait(false));
            }

            return result;
        }

        /// <summary>
        /// Subscribes the connection to the real-time measurements of each sensor and returns the
        /// measurements stored since the from date.
        /// </summary>
        [HttpPost]
        public async Task<RealTimeSubscriptionResponse[]> SubscribeToMostRecent(DataHistoryRequest request)
        {
            var result = new List<RealTimeSubscriptionResponse>();
            foreach (var sensor in FindSensors(request))
            {
                // The same handler info serves the storage read and, after wrapping by
                // RealTimeHandler._GetHandlerInfo, the hub subscription.
                var handlerInfo = sensor.SensorType.ToHandlerInfo();
                // The subscription is awaited before the stored rows are read, and its ID is
                // returned with that sensor's rows.
                var subscriptionId = await RealTimeHub.Subscribe(request.ConnectionId, sensor.ID, request.FromDate, request.ToDate, RealTimeHandler._GetHandlerInfo(handlerInfo)).ConfigureAwait(false);
                var items = await tableStorage.Select(handlerInfo, sensor.ID, request.FromDate, request.ToDate, take: request.MaxResults).ConfigureAwait(false);
                result.Add(new RealTimeSubscriptionResponse { SensorId = sensor.ID, SubscriptionId = subscriptionId, Items = items.ToArray() });
            }

            return result.ToArray();
        }

        /// <summary>
        /// Subscribes the connection to the state changes (idle, location) of each sensor and
        /// returns the latest stored state.
        /// </summary>
        [HttpPost]
        public async Task<RealTimeSubscriptionResponse[]> SubscribeToState(DataHistoryRequest request)
        {
            var result = new List<RealTimeSubscriptionResponse>();
            foreach (var sensor in FindSensors(request))
            {
                // State rows use a handler info derived from the sensor type's measurement handler
                // info, and that derived info is wrapped again for the hub.
                var handlerInfo = SensorStateHandler._GetHandlerInfo(sensor.SensorType.ToHandlerInfo());
                var subscriptionId = await RealTimeHub.Subscribe(request.ConnectionId, sensor.ID, request.FromDate, request.ToDate, RealTimeHandler._GetHandlerInfo(handlerInfo)).ConfigureAwait(false);
                // Only the single newest row is read; FromDate and ToDate reach the subscription
                // but not this read.
                var items = await tableStorage.GetMostRecent(handlerInfo, sensor.ID, 1).ConfigureAwait(false);
                result.Add(new RealTimeSubscriptionResponse { SensorId = sensor.ID, SubscriptionId = subscriptionId, Items = items.ToArray() });
            }

            return result.ToArray();
        }

        /// <summary>
        /// Subscribes the connection to changes of the sensor's open events and returns them; the
        /// response ID is the subscription ID.
        /// </summary>
        [HttpPost]
        public Task<ApiResponse<ObservableResponse<TelemetryEvent>>> SubscribeToActiveEvents(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(async () =>
            {
                // The subscription is made before the event query is built; the query is not run
                // here and is handed to ObservableResponse with the subscription ID.
                var subscriptionId = await sensorEventSubscriptions.Subscribe(getter.ConnectionId, getter.EntityId).ConfigureAwait(false);
                var events = db.Events.OfType<TelemetryEvent>().Where(m => m.SensorId == getter.EntityId && m.IsOpen);
                return new ObservableResponse<TelemetryEvent>(subscriptionId, events);
            });
        }

        /// <summary>
        /// The sensors named by ID, or else by serial number and sensor type name.
        /// </summary>
        private Sensor[] FindSensors(DataHistoryRequest request)
        {
            var sensors = db.Sensors.Include(m => m.AssetType);
            // A null or empty SensorIds list falls through to the serial-number lookup, because a
            // null length compares as false.
            if (request.SensorIds?.Length > 0)
            {
                return sensors.Where(m => request.SensorIds.Contains(m.ID)).ToArray();
            }

            // Without serial numbers the lookup matches nothing, and an empty array comes back.
            var serialNos = request.SerialNos ?? [];
            // The first ToArray runs the serial-number query in the database; the sensor type name
            // is then compared in memory, ignoring case, so "temp" matches a type named "TEMP".
            return sensors.Where(m => serialNos.Contains(m.SerialNo)).ToArray()
                .Where(m => string.Equals(m.SensorType.Name, request.SensorTypeName, StringComparison.OrdinalIgnoreCase))
                .ToArray();
        }
    }
}
