using Sylenix.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.Core.DbModels.Notifiers.MessageBuilders;
using QualaNor.Core.DbModels.NotificationTargets;
using QualaNor.Core.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace QualaNor.Core.Notifications
{
    /// <summary>
    /// Singleton that turns telemetry and dosimetry events into per-target notifications; only
    /// reachable through Instance since the constructor is private.
    /// </summary>
    public class NotificationProducer
    {
        public static readonly NotificationProducer Instance = new NotificationProducer();

        private static ILogger log => LogHelper.GetLogger<NotificationProducer>();

        private NotificationProducer() { }

        /// <summary>
        /// Collects the trigger ids of the given transitions and loads their notification targets
        /// untracked, so later changes to those targets are not saved by this context. Each target
        /// that asks for the transition (NotifyOnCreate for an open event, NotifyOnClose for a
        /// closed one) gets a pending notification in the caller's context, saved with the events;
        /// the notification monitor renders and sends it.
        /// </summary>
        internal async Task AddTelemetryNotifications(CoreDbContext dbContext, IReadOnlyCollection<TelemetryEvent> transitions)
        {
            var triggerIds = transitions
                .Select(evt => evt.TriggerId)
                .ToArray();

            var notificationTargets = await dbContext.NotificationTargets
                .AsNoTracking()
                .Where(t => triggerIds.Contains(t.EventTriggerId))
                .ToArrayAsync()
                .ConfigureAwait(false);

            foreach (var target in notificationTargets)
                foreach (var evt in transitions.Where(evt => evt.TriggerId == target.EventTriggerId && (evt.IsOpen ? target.NotifyOnCreate : target.NotifyOnClose)))
                    dbContext.Notifications.Add(new EventNotification { EventId = evt.ID, TargetId = target.ID, PendingEventType = evt.IsOpen ? EventNotificationType.Opened : EventNotificationType.Closed });
        }

        /// <summary>
        ///     Analyse tokens for the given transitions and queue notification by those.
        /// </summary>
        public async void QueueNotificationsAsync<TEvent>(params TEvent[] events) where TEvent : QualaNor.Core.DbModels.Abstract.Event
        {
            // Exceptions are caught here because an async void method has no task to carry them
            // back to the caller.
            try
            {
                var eventIds = events
                    .Select(m => m.ID)
                    .ToArray();

                await QueueNotifications<TEvent>(eventIds)
                    .ConfigureAwait(false);
            }
            catch (Exception e)
            {
                log.Error("An error occurred when queueing notifications.", e);
            }
        }

        /// <summary>
        ///     Queue notifications for the given observations.
        /// </summary>
        async Task QueueNotifications<TEvent>(params Guid[] eventIds) where TEvent : QualaNor.Core.DbModels.Abstract.Event
        {
            // Both contexts come from a scope of the root provider, with the program's full access,
            // and end with it.
            var serviceProvider = Sylenix.Mvc.Antipattern.CallContextServiceLocator.Locator.ServiceProvider;
            using var scope = serviceProvider.GetRequiredService<IServiceScopeFactory>().CreateAuthScope(AuthContext.FullSystemAccess);
            var domainContext = scope.ServiceProvider.GetRequiredService<DomainDbContext>();
            var dbContext = scope.ServiceProvider.GetRequiredService<CoreDbContext>();

            // With an empty id list this matches nothing and no notifications are added.
            var evts = dbContext.Set<TEvent>()
                .Include(m => m.Sensor).ThenInclude(m => m.AssetType)
                .Where(m => eventIds.Contains(m.ID))
                .ToArray();

            var notificationTasks = evts.Select(evt =>
            {
                // TriggerId is dereferenced with the null-forgiving operator; an event without a
                // trigger throws here.
                var trigger = dbContext.EventTriggers
                    .FindById(evt.TriggerId!.Value);

                var domain = domainContext.Domains
                    .Where(m => m.ID == trigger!.DomainId)
                    .FirstOrDefault();

                return Task.WhenAll(trigger!.NotificationTargets.SelectMany(target =>
                {
                    // Lookup person pk for person targets
                    if (target is PersonTarget personTarget)
                    {
                        // Person targets need their User attached before a message can be built
                        // for them.
                        personTarget.User = dbContext.Users
                            .FindById(personTarget.UserId);
                    }

                    // Telemetry events are filtered by the target's open and close flags: an open
                    // event needs NotifyOnCreate and a closed one needs NotifyOnClose. Other event
                    // types always pass. Only the event of this trigger is notified to its targets.
                    var transitionsToNotify = new[] { evt }.Where(evt =>
                    {
                        if (evt is TelemetryEvent telemetryEvt)
                        {
                            return (target.NotifyOnCreate && telemetryEvt.IsOpen) || (target.NotifyOnClose && !telemetryEvt.IsOpen);
                        }

                        return true;
                    });
                    // Builders run synchronously and only add to the context; each returned task
                    // is already completed, and the notifications are saved once all are added.
                    var notificationTasks = transitionsToNotify.Select(evt =>
                    {
                        if (evt is TelemetryEvent telemetryEvt)
                        {
                            var messageBuilder = ActivatorUtilities.CreateInstance<TelemetryEventMessageBuilder>(scope.ServiceProvider);
                            var notification = messageBuilder.BuildNotification(domain!, telemetryEvt, target);

                            dbContext.Notifications.Add(notification);
                        }
                        else if (evt is DosimetryEvent dosimetryEvt)
                        {
                            var messageBuilder = ActivatorUtilities.CreateInstance<DosimetryEventMessageBuilder>(scope.ServiceProvider);
                            var notification = messageBuilder.BuildNotification(domain!, dosimetryEvt, target);

                            dbContext.Notifications.Add(notification);
                        }
                        else
                            throw new NotSupportedException();

                        return Task.CompletedTask;
                    });

                    return notificationTasks;
                }));
            });

            await Task.WhenAll(notificationTasks)
                .ConfigureAwait(false);
            dbContext.SaveChanges();
        }
    }
}
