/*
 * A plain model pairing a routine test definition with an asset, a scheduled date, an optional
 * timestamp and a failed flag. Unlike its neighbours it has no base class, no validation and no
 * JsonIgnore, so loaded navigations are written into JSON output.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;
using QualaNor.Core.DbModels.Abstract;
using System.ComponentModel.DataAnnotations.Schema;
using Newtonsoft.Json;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;

namespace QualaNor.Core.DbModels.RoutineTesting;

[JSViewModel]
public class ScheduledRoutineTestResult
{
    public DateTimeOffset? Timestamp { get; set; }

    public Guid RoutineTestDefinitionId { get; set; }

    [DisplayAttribute(nameof(LocalizedText.ScheduledRoutineTestResult_RoutineTestDefinition), typeof(LocalizedText))]
    public virtual RoutineTestDefinition? RoutineTestDefinition { get; set; }

    public Guid AssetId { get; set; }

    [DisplayAttribute(nameof(LocalizedText.ScheduledRoutineTestResult_Asset), typeof(LocalizedText))]
    public virtual Asset? Asset { get; set; }

    [DisplayAttribute(nameof(LocalizedText.ScheduledRoutineTestResult_ScheduledDate), typeof(LocalizedText))]
    public DateTimeOffset? ScheduledDate { get; set; }

    public bool IsFailed { get; set; }
}
