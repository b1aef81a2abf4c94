/*
 * Notification channel per user: None 0, Sms 1, Email 2 and Both 3. Both takes its label from the
 * UserNotification_EmailAndSMS resource key.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

public enum UserNotificationOption
{
    [Display(nameof(UserNotification_None), typeof(LocalizedText))]
    None,

    [Display(nameof(UserNotification_SMS), typeof(LocalizedText))]
    Sms,

    [Display(nameof(UserNotification_Email), typeof(LocalizedText))]
    Email,

    [Display(nameof(UserNotification_EmailAndSMS), typeof(LocalizedText))]
    Both
}
