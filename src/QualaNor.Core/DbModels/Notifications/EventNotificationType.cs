/*
 * Whether a notification concerns an event being Opened (0) or Closed (1).
 */
namespace QualaNor.Core.DbModels.Notifications;

public enum EventNotificationType
{
    Opened,
    Closed,
}
