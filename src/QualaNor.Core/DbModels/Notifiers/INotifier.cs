/*
 * Sends a Notification to a NotificationTarget asynchronously and completes with a bool.
 */
using QualaNor.Core.DbModels.Abstract;
using System.Threading.Tasks;

namespace QualaNor.Core.DbModels.Notifiers;

public interface INotifier
{
    Task<bool> Send(NotificationTarget target, Notification notification);
}
