/*
 * Provides the event trigger endpoints: option lookups, live child lists and saving. The option
 * lookups come from the query and option mapping overridden here. The getter endpoints fetch the
 * children of one trigger and subscribe the caller's connection to the result. Save either inserts
 * a new trigger or copies the posted fields onto the stored one. In both cases it rebuilds the
 * child collections from tracked entities, and it then commits everything with one SaveChanges
 * call.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable;
using Sylenix.Observable.Models;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.EventTriggers;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Mvc.Models.Filters;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Resources;
using QualaNor.Modules.Responses;
using Sylenix.SignalR.MvcServer.Hubs;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Extensions;

namespace QualaNor.Mvc.Controllers
{
    public class EventTriggersController : Select2OptionsApiController<EventTrigger, EventTriggerIndexFilter>
    {
        public EventTriggersController(CoreDbContext dbContext)
            : base(dbContext) { }

        protected override IQueryable<EventTrigger> DbSet => db.EventTriggers;

        /// <summary>
        /// Each option pairs the trigger's ID with its display name.
        /// </summary>
        protected override Select2Option GetOption(EventTrigger item) => new()
        {
            id = item.ID,
            text = item.GetDisplayName()
        };

        [HttpPost]
        public ApiResponse GetEventTriggerCriteria(ApiObservableGetter getter) => ApiResponseBuilder.Create(() =>
            getter.GetResponseAndSubscribe(
                db,
                m => m.EventTriggerCriteria,
                m => m.EventTriggerId == getter.EntityId));

        [HttpPost]
        public ApiResponse GetEventTriggerNotificationTargets(ApiObservableGetter getter) => ApiResponseBuilder.Create(() =>
            getter.GetResponseAndSubscribe(
                db,
                m => m.NotificationTargets,
                m => m.EventTriggerId == getter.EntityId));

        [HttpPost]
        public ApiResponse GetSensors(ApiObservableGetter getter) => ApiResponseBuilder.Create(() =>
        {
            // First throws when no trigger has the requested ID, so an unknown ID never reaches
            // the relationship lookup.
            EventTrigger item = db.EventTriggers.First(m => m.ID == getter.EntityId);

            ObservableResponse<Sensor> response = ObservableRelationship
                .Resolve(
                    item,
                    m => m.ID,
                    m => m.Sensors)
                .ToObservableResponse(item);

            // The caller's connection is subscribed under the response's ID, with no token to
            // cancel it.
            CollectionChangedHub.Subscribe(getter.ConnectionId, response.ID, CancellationToken.None);

            return response;
        });

        [HttpPost]
        public ApiResponse Save(EventTrigger viewModel) => ApiResponseBuilder.Create(() =>
        {
            // A return trigger with a sensor result check must carry at least one return check
            // criterion. The check runs before any database work, so a rejected post changes
            // nothing.
            if (viewModel is ReturnEventTrigger postedReturnEventTrigger &&
                postedReturnEventTrigger.Check is SensorResultCheck sensorResultCheck &&
                !sensorResultCheck.ReturnCheckCriteria.Any())
            {
                throw new Sylenix.Observable.Validation.ValidationException(LocalizedText.SensorResultCheck_Exception_ReturnCheckCriteriaRequired);
            }

            // The posted sensors are only used for their IDs. The IDs are captured first because
            // the Sensors list is cleared below and refilled with sensors loaded from the context.
            var mSensorIds = viewModel.Sensors.Select(m => m.ID).ToList();

            // An empty ID marks a trigger that does not exist yet.
            if (viewModel.ID == Guid.Empty)
            {
                viewModel.ID = Guid.NewGuid();
                // A new trigger always starts with a zero auto-close timeout, whatever value was
                // posted.
                viewModel.AutoCloseTimeout = TimeSpan.Zero;

                viewModel.Sensors.Clear();
                foreach (var sensorId in mSensorIds)
                {
                    // An unknown sensor ID makes First throw, which aborts the save before
                    // SaveChanges.
                    var sensor = db.Sensors.First(m => m.ID == sensorId);

                    viewModel.Sensors.Add(sensor);
                }

                foreach (var target in viewModel.NotificationTargets)
                {
                    if (target is PersonTarget personTarget)
                    {
                        // The person target is pointed at the user loaded from the context instead
                        // of at a posted copy.
                        personTarget.User = db.Users.First(m => m.ID == personTarget.UserId);
                    }

                    // Targets inherit the trigger's customer and facility.
                    target.CustomerId = viewModel.CustomerId;
                    target.FacilityId = viewModel.FacilityId;
                }

                db.EventTriggers.Add(viewModel);
                db.Entry(viewModel)
                    .Reference(m => m.SensorType)
                    .Load();
            }
            else
            {
                // The check and its criteria are included for return triggers so the removal loop
                // below can see the stored criteria.
                var eventTrigger = db.EventTriggers
                    .Include(m => ((ReturnEventTrigger)m).Check)
                    .ThenInclude(m => ((SensorResultCheck)m).ReturnCheckCriteria)
                    .First(m => m.ID == viewModel.ID);

                eventTrigger.Name = viewModel.Name;
                eventTrigger.Priority = viewModel.Priority;
                eventTrigger.AutoCloseTimeout = viewModel.AutoCloseTimeout;
                eventTrigger.SensorTypeId = viewModel.SensorTypeId;
                eventTrigger.CustomerId = viewModel.CustomerId;
                // A facility is kept only with a customer. For example, CustomerId null with
                // FacilityId set is stored as facility null.
                eventTrigger.FacilityId = viewModel.CustomerId is not null ? viewModel.FacilityId : null;
                eventTrigger.EventInstructions = viewModel.EventInstructions;

                // Sensor links are replaced wholesale by the posted set.
                eventTrigger.Sensors.Clear();
                foreach (var sensorId in mSensorIds)
                {
                    var sensor = db.Sensors.First(m => m.ID == sensorId);
                    eventTrigger.Sensors.Add(sensor);
                }

                if (eventTrigger is ThresholdEventTrigger thresholdEventTrigger)
                {
                    // The posted model must be the same subtype as the stored trigger, or this
                    // cast throws.
                    var mThresholdEventTrigger = (ThresholdEventTrigger)viewModel;

                    // The criteria are not part of the query above, so they are loaded here before
                    // being cleared. Otherwise the old rows would not be removed.
                    db.Entry(thresholdEventTrigger)
                        .Collection(m => m.EventTriggerCriteria)
                        .Load();

                    thresholdEventTrigger.LogicalOperator = mThresholdEventTrigger.LogicalOperator;

                    // Reverse buffers the collection, so removing items while iterating does not
                    // break the enumeration. Each criterion is removed from both the navigation
                    // and the set, so its row is deleted.
                    foreach (var criterion in thresholdEventTrigger.EventTriggerCriteria.Reverse())
                    {
                        thresholdEventTrigger.EventTriggerCriteria.Remove(criterion);
                        db.EventTriggerCriteria.Remove(criterion);
                    }

                    foreach (var criterion in mThresholdEventTrigger.EventTriggerCriteria)
                    {
                        // Fresh IDs make every posted criterion an insert, independent of the rows
                        // just deleted.
                        criterion.ID = Guid.NewGuid();
                        thresholdEventTrigger.EventTriggerCriteria.Add(criterion);
                    }
                }

                if (eventTrigger is SensorIdleEventTrigger idleEventTrigger)
                {
                    var mIdleEventTrigger = (SensorIdleEventTrigger)viewModel;
                    idleEventTrigger.SensorIdleTimeout = mIdleEventTrigger.SensorIdleTimeout;
                }

                if (eventTrigger is IssueEventTrigger issueEventTrigger)
                {
                    var mIssueEventTrigger = (IssueEventTrigger)viewModel;
                    issueEventTrigger.IssueCheckTypeName = mIssueEventTrigger.IssueCheckTypeName;
                    issueEventTrigger.IsBlocking = mIssueEventTrigger.IsBlocking;
                }

                if (eventTrigger is ReturnEventTrigger returnEventTrigger)
                {
                    var mReturnEventTrigger = (ReturnEventTrigger)viewModel;

                    // The stored criteria are deleted the same way as threshold criteria, before
                    // the posted ones are attached.
                    if (returnEventTrigger.Check is SensorResultCheck existingSensorResultCheck)
                    {
                        foreach (var criterion in existingSensorResultCheck.ReturnCheckCriteria.Reverse())
                        {
                            existingSensorResultCheck.ReturnCheckCriteria.Remove(criterion);
                            db.ReturnCheckCriteria.Remove(criterion);
                        }
                    }

                    if (mReturnEventTrigger.Check is SensorResultCheck check)
                    {
                        foreach (var criterion in check.ReturnCheckCriteria)
                        {
                            criterion.ID = Guid.NewGuid();
                        }
                    }

                    // The check is swapped only when both the stored and the posted trigger have
                    // one. If either is null, the stored check stays as it was.
                    if (mReturnEventTrigger.Check is not null && returnEventTrigger.Check is not null)
                    {
                        mReturnEventTrigger.Check.ID = Guid.NewGuid();

                        db.Replace(returnEventTrigger.Check, mReturnEventTrigger.Check);
                    }

                    returnEventTrigger.ReturnCheckTypeName = mReturnEventTrigger.ReturnCheckTypeName;
                    returnEventTrigger.IsBlocking = mReturnEventTrigger.IsBlocking;
                }

                // Every stored target is detached and deleted. It then gets replaced by the posted
                // targets with fresh IDs.
                foreach (var target in eventTrigger.NotificationTargets.Reverse())
                {
                    eventTrigger.NotificationTargets.Remove(target);
                    target.EventTriggerId = null;
                    db.NotificationTargets.Remove(target);
                }

                foreach (var target in viewModel.NotificationTargets)
                {
                    if (target is PersonTarget personTarget)
                    {
                        personTarget.User = db.Users.First(m => m.ID == personTarget.UserId);
                    }

                    target.ID = Guid.NewGuid();
                    // Scope comes from the already updated trigger, so the facility cleared above
                    // also clears it on the targets.
                    target.CustomerId = eventTrigger.CustomerId;
                    target.FacilityId = eventTrigger.FacilityId;

                    eventTrigger.NotificationTargets.Add(target);
                }

                db.Entry(eventTrigger)
                    .Reference(m => m.SensorType)
                    .Load();
            }

            // One SaveChanges commits the inserts, updates and deletes together. An exception
            // anywhere earlier leaves the database untouched.
            db.SaveChanges();
        });
    }
}
