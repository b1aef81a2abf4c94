/*
 * Sends one notification by asking NotifierMapping for a notifier that matches the target's type
 * and returning that notifier's result.
 */
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Notifications;
using System.Threading.Tasks;

namespace QualaNor.Core.Notifications
{
    /// <summary>
    ///     Sends notifications to users and groups.
    /// </summary>
    public class NotificationSender
    {
        public static readonly NotificationSender Instance = new NotificationSender();

        NotificationSender() { }

        public Task<bool> Send(Notification notification)
        {
            // Uses the notification's own target. The other overload lets a caller send the same
            // notification to a different target.
            return Send(notification, notification.Target);
        }

        public Task<bool> Send(Notification notification, NotificationTarget target)
        {
            // Throws NotSupportedException for target types that have no notifier.
            var notifier = NotifierMapping.GetNotifier(target);
            var result = notifier.Send(target, notification);

            return result;
        }
    }
}
