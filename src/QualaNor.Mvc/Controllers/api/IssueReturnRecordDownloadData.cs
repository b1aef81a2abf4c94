/*
 * Flat snapshot of one issue/return record, with related entities reduced to display strings and
 * codes so the JSON export carries names rather than entity graphs.
 */
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Controllers.api;

public class IssueReturnRecordDownloadData
{
    public DateTimeOffset? DateIssued { get; set; }

    public DateTimeOffset? DateReturned { get; set; }

    public string? SensorType { get; set; }

    public string? Sensor { get; set; }

    public string? User { get; set; }

    public string? UserNumber { get; set; }

    public string? Activity { get; set; }

    public string? ActivityCode { get; set; }

    public string? Zone { get; set; }

    public bool IsTransfer { get; set; }

    public IssueReturnRecordType Type { get; set; }

    public SensorResult? ReturnResult { get; set; }
}
