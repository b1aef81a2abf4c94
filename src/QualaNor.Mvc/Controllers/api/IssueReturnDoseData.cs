/*
 * One dose export entry: a record summary plus its measurements, which stay null for non-sensor
 * assets.
 */
using QualaNor.TableStorage;

namespace QualaNor.Mvc.Controllers.api;

public class IssueReturnDoseData
{
    public IssueReturnRecordDownloadData? IssueReturnRecord { get; set; }

    public ICollection<IStorageEntity>? Measurements { get; set; }
}
