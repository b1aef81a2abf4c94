/*
 * A notification target reached by email, displayed by its address.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.NotificationTargets;

public class EmailTarget : NotificationTarget
{
    public string EmailAddress { get; set; }

    public override string ToString() => EmailAddress;
}
