/*
 * Bundles what an issue check may read about one pending issue, from the asset and user to the
 * zones and settings.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.SensorTypes;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

public class IssueCheckParameters
{
    public SensorResult IssueResult { get; init; }
    public DateTimeOffset DateIssued { get; init; }
    public DisplaySettings DisplaySettings { get; init; }
    public Asset Asset { get; init; } 
    public Activity Activity { get; init; }
    public User User { get; init; }
    public Zone Zone { get; init; }
    public Zone KioskIssueZone { get; init; }
    public Zone KioskReturnZone { get; init; }
    /// <summary>
    /// Unlike the init-only properties above, these last four can be changed after construction.
    /// </summary>
    public bool IsTransfer { get; set; }
    public bool IsTaskTransfer { get; set; }
    public TimeZoneInfo ClientTimeZone { get; set; }
    public IssueReturnRecordType Type { get; set; }
}
