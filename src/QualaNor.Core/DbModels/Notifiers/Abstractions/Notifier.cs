/*
 * Base for notification senders. Subclasses implement Send and can call ValidateTarget to confirm
 * that a target is present and of the type they handle.
 */
using System;
using System.Threading.Tasks;
using Sylenix;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.Notifiers.Abstractions;

public abstract class Notifier : INotifier
{
    public abstract Task<bool> Send(NotificationTarget target, Notification notification);

    public virtual TTarget ValidateTarget<TTarget>(NotificationTarget target) where TTarget : NotificationTarget
    {
        if (target == null)
            throw new ArgumentNullException(nameof(target), "The target of a notifer cannot be null.");

        // Pattern matching also accepts subclasses of TTarget and hands back the target already
        // cast.
        if (target is not TTarget validated)
            throw new NotSupportedException(
                $"{this.GetType().Name} can't send a notification to a target of type '{target.GetType().GetEntityType().Name}'.");

        return validated;
    }
}
