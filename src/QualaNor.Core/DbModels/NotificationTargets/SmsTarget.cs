/*
 * A notification target reached by text message, displayed by its SmsNumber.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.NotificationTargets;

public class SmsTarget : NotificationTarget
{
    public string SmsNumber { get; set; }
    public override string ToString() => SmsNumber;
}
