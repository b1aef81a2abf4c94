/*
 * Join row linking an activity to a qualification type it requires, mapped onto the
 * ActivityQualificationType table.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Interfaces;
using Newtonsoft.Json;
using QualaNor.Observable.Models;

namespace QualaNor.Core.DbModels;

[Table("ActivityQualificationType")]
[JSViewModel]
public class ActivityQualificationType : DbEntity, ISyncableEntity
{
    public Guid ActivityId { get; set; }

    [JsonIgnore] public virtual Activity Activity { get; set; }

    public Guid QualificationTypeId { get; set; }

    [JsonIgnore] public virtual QualificationType QualificationType { get; set; }
}
