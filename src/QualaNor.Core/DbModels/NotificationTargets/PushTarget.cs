/*
 * A push notification target addressed by Topic and displayed by RecipientName.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.NotificationTargets;

public class PushTarget : NotificationTarget
{
    public string Topic { get; set; }
    public string RecipientName { get; set; }

    public override string ToString() => RecipientName;
}
