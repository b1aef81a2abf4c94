/*
 * Serves authorized POST endpoints for events: a live list capped at 100, filtered paging, stored
 * sensor measurements around one event, the name of the acknowledging user, and acknowledging an
 * event. All endpoints except GetEventMeasurements run their work inside ApiResponseBuilder.Create
 * and return an ApiResponse. GetEventMeasurements returns its sequence directly. Event and user
 * data come from the db passed to the base controller, and measurements come from the injected
 * table storage.
 */
using Sylenix.CS.Universal;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Observable;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Hubs;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Models.Filters;
using QualaNor.Providers;
using QualaNor.TableStorage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Mvc.Controllers
{
    [Authorize]
    public class EventsController(
        CoreDbContext dbContext,
        ITableStorage tableStorage) : ApiController<Event>(dbContext)
    {
        private readonly ITableStorage tableStorage = tableStorage;

        /// <summary>
        ///     Gets the 100 most recent <see cref="Event" /> items and subscribes the connection to their changes.
        /// </summary>
        /// <returns>
        ///     <see cref="ApiResponse" />
        /// </returns>
        [HttpPost]
        public ApiResponse GetEvents(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(
                () =>
                {
                    // The newest-first sort and the 100-item cap are applied after
                    // ToObservableResponse, to the response's Items.
                    var response = db.Resolve(m => m.Events).ToObservableResponse(db);
                    response.Items = response.Items
                        .OrderByDescending(m => m.Timestamp)
                        .Take(100);

                    // Subscribes the caller's connection to the response ID so that it gets change
                    // notifications. CancellationToken.None means the subscription does not depend
                    // on request cancellation.
                    CollectionChangedHub.Subscribe(getter.ConnectionId, response.ID, CancellationToken.None);

                    return response;
                });
        }

        [HttpPost]
        public Task<ApiResponse<PagingResponse<Event>>> GetFilteredEvents(PagingRequest<Event, EventIndexFilter> request, CancellationToken cancellationToken)
        {
            return ApiResponseBuilder.Create<PagingResponse<Event>>(async () =>
            {
                // Registers change subscriptions for Event, DosimetryEvent and TelemetryEvent
                // before the paged query runs with the request's cancellation token.
                var pageResponse = await this.BuildDbQuery<Event>(
                    dbContext => dbContext.Events.Page(request))
                    .Subscribe<Event>()
                    .Subscribe<DosimetryEvent>()
                    .Subscribe<TelemetryEvent>()
                    .Execute(cancellationToken)
                    .ConfigureAwait(false);

                return pageResponse;
            });
        }

        [HttpPost]
        public async Task<IEnumerable<Measurement>> GetEventMeasurements(Guid eventId)
        {
            IEnumerable<Measurement> measurements = null;

            // First throws when no event has this id. A missing sensor does not throw; it leaves
            // measurements null, and null is what the method returns.
            Event evt = db.Events.First(m => m.ID == eventId);
            Sensor sensor = db.Sensors.FirstOrDefault(m => m.ID == evt.SensorId);

            if (sensor != null)
            {
                // Reads one hour of measurements centred on the event. For an event at 12:00 UTC,
                // the range is 11:30 to 12:30.
                measurements = (await tableStorage.Select(sensor, evt.Timestamp.UtcDateTime.AddMinutes(-30), evt.Timestamp.UtcDateTime.AddMinutes(30))
                        .ConfigureAwait(false))
                    .Cast<Measurement>();
            }

            return measurements;
        }

        [HttpPost]
        public ApiResponse<string> GetAcknowledgedByName(Guid id)
        {
            return ApiResponseBuilder.Create<string>(() =>
            {
                // Joins the event to the user referenced by AcknowledgedByUserId. An unknown event
                // id, or an event with no acknowledging user, gives no row, so the name is null.
                User user = db.Events.Where(evt => evt.ID == id)
                              .Join(db.Set<User>(), evt => evt.AcknowledgedByUserId, user => user.ID, (evt, user) => user)
                              .AsNoTracking()
                              .FirstOrDefault();
                return user?.FullName;
            });
        }

        [HttpPost]
        public ApiResponse Acknowledge(Guid id)
        {
            return ApiResponseBuilder.Create(() =>
            {
                Event evt = db.Events.First(m => m.ID == id);
                // An event that is already acknowledged returns early, so a repeated call keeps
                // the original date and user.
                if (evt.EventStatus == EventStatus.Acknowledged)
                {
                    return;
                }

                evt.EventStatus = EventStatus.Acknowledged;
                evt.IsBlocking = false;
                evt.DateAcknowledged = DateTimeOffsetProvider.Current.UtcNow;
                // A user id is recorded only for Normal access. Other access types store null, and
                // GetAcknowledgedByName then reports null.
                evt.AcknowledgedByUserId = db.Auth.AccessType == AccessType.Normal ? db.Auth.Id : null;

                db.SaveChanges();
            });
        }
    }
}
