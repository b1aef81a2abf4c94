/*
 * Maps a notification target to a new notifier instance chosen by the target's runtime type.
 */
using Sylenix;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.Notifiers;
using QualaNor.Core.DbModels.NotificationTargets;
using System;

namespace QualaNor.Core.Notifications
{
    public static class NotifierMapping
    {
        public static INotifier GetNotifier(NotificationTarget target)
        {
            // Type patterns are checked in order, so a subclass of a listed target type gets that
            // type's notifier. Each call creates a fresh notifier. Any other type throws, and the
            // message names the type returned by GetEntityType.
            INotifier notifierType = target switch
            {
                EmailTarget => new EmailNotifier(),
                GroupTarget => new GroupNotifier(),
                PersonTarget => new PersonNotifier(),
                SmsTarget => new SmsNotifier(),
                PushTarget => new PushNotifier(),
                RadResponderTarget => new RadResponderNotifier(),
                _ => throw new NotSupportedException($"There is no notifier defined for targets of type '{target.GetType().GetEntityType().Name}'.")
            };

            return notifierType;
        }
    }
}
