/*
 * Fills in the email, SMS and link content of a pending telemetry notification, then clears its
 * pending marker so it is rendered only once. It loads the event with its sensor and asset type,
 * sets the event's open state from the pending type, looks up the event's domain and runs the
 * telemetry message builder. It then copies the built parts onto the notification and leaves
 * saving to the caller.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Notifications;
using QualaNor.Core.DbModels.Notifiers.MessageBuilders;
using System;
using System.Threading.Tasks;

namespace QualaNor.Core.Notifications;

/// <summary>
/// Renders the message content of a pending telemetry event notification.
/// </summary>
internal static class TelemetryNotificationRenderer
{
    internal static async Task Render(CoreDbContext db, IServiceProvider services, EventNotification notification)
    {
        // don't render if already rendered
        if (notification.PendingEventType == null)
            return;
        // gather some additional info for rendering a notification

        var transition = await db.Events
            .OfType<TelemetryEvent>()
            .AsNoTracking()
            .Include(evt => evt.Sensor)
                .ThenInclude(sensor => sensor.AssetType)
            .SingleAsync(evt => evt.ID == notification.EventId)
            .ConfigureAwait(false);

        // The event was loaded untracked, so this change is not saved. It makes the builder render
        // the transition recorded in the notification: Opened gives true and Closed gives false.
        transition.IsOpen = notification.PendingEventType == EventNotificationType.Opened;

        var domains = services.GetRequiredService<DomainDbContext>();
        // SingleAsync throws if no domain, or more than one, matches.
        var domain = await domains.Domains.SingleAsync(item => item.ID == transition.DomainId)
            .ConfigureAwait(false);

        // A builder registered in the container is preferred; otherwise one is created, with its
        // dependencies taken from the provider.
        var renderer = services.GetService<TelemetryEventMessageBuilder>() ?? ActivatorUtilities.CreateInstance<TelemetryEventMessageBuilder>(services);
        var rendered = renderer.BuildNotification(domain, transition, notification.Target);

        // now pull the rendered parts into the target notification
        notification.EmailSubject = rendered.EmailSubject;
        notification.EmailTextContent = rendered.EmailTextContent;
        notification.EmailHtmlContent = rendered.EmailHtmlContent;
        notification.SmsBody = rendered.SmsBody;
        notification.TargetUrl = rendered.TargetUrl;
        // Cleared last, so if any earlier step throws, the notification stays pending.
        notification.PendingEventType = null;
    }
}
