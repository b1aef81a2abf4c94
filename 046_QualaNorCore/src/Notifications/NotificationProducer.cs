using Sylenix.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.Core.DbModels.Notifiers.MessageBuilders;
using QualaNor.Core.DbModels.NotificationTargets;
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
        /// untracked, so later changes to those targets are not saved by this context.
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
            // Both contexts come from a scope of the root provider and end with it.
            var serviceProvider = Sylenix.Mvc.Antipattern.CallContextServiceLocator.Locator.ServiceProvider;
            using var scope = serviceProvider.CreateScope();
            var domainContext = scope.ServiceProvider.GetRequiredService<DomainDbContext>();
            var dbContext = scope.ServiceProvider.GetRequiredService<CoreDbContext>();

            // With an empty id list this matches nothing and no notifications are added.
            var evts = dbContext.Set<TEvent>()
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
                    // types always pass.
                    var transitionsToNotify = evts.Where(evt =>
                    {
                        if (evt is TelemetryEvent telemetryEvt)
                        {
                            return (target.NotifyOnCreate && telemetryEvt.IsOpen) || (target.NotifyOnClose && !telemetryEvt.IsOpen);
                        }

                        return true;
                    });
                    // Builders run synchronously and only add to the context; each returned task
                    // is already completed, and the shown code never calls SaveChanges.
                    var notificationTasks = transitionsToNotify.Select(evt =>
                    {
                        if (evt is TelemetryEvent telemetryEvt)
                        {
                            var messageBuilder = ActivatorUtilities.CreateInstance<TelemetryEventMessageBuilder>(serviceProvider);
                            var notification = messageBuilder.BuildNotification(domain!, telemetryEvt, target);

                            dbContext.Notifications.Add(notification);
                        }
                        else if (evt is DosimetryEvent dosimetryEvt)
                        {
                            var messageBuilder = ActivatorUtilities.CreateInstance<DosimetryEventMessageBuilder>(serviceProvider);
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
        }
    }
}
