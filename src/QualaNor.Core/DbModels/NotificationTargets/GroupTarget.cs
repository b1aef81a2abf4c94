/*
 * A notification target for a user group, identified and displayed by its group ID.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.NotificationTargets;

public class GroupTarget : NotificationTarget
{
    public Guid UserGroupID { get; set; }

    public override string ToString() => UserGroupID.ToString();
}
