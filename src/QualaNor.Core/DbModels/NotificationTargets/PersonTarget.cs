/*
 * A notification target for a single user; ToString shows the user's full name, or null when User
 * is not loaded.
 */
using System;
using Sylenix.CS.Attributes;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Core.DbModels.NotificationTargets;

[JSViewModel]
public class PersonTarget : NotificationTarget
{
    public Guid UserId { get; set; }

    [JsonIgnore]
    public virtual User User { get; set; }

    public override string ToString()
    {
        return this.User?.GetFullName();
    }
}
