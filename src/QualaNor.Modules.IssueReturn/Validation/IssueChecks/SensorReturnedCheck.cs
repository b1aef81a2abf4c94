/*
 * Blocks issuing a sensor that is still out on an earlier issue record, meaning one with an issue
 * date and no return date. Requests with no asset, and task transfers, pass at once. For EPD
 * results that are not a transfer, only Electronic records count, along with the device's own
 * issued flag. Every other case counts open records of any type. Each failure carries the same
 * localized not-returned message.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using QualaNor.Client.Shared.Extensions;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.Core.DbModels;
using BraviTraResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display("SensorReturnedCheck", typeof(LocalizedText))]
public class SensorReturnedCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        if (issueCheckParameters.Asset is null)
        {
            return new CheckPassResult();
        }

        var sensorId = issueCheckParameters.Asset.ID;

        // Task transfers pass before any database query, so an open record never blocks them.
        if (issueCheckParameters.IsTaskTransfer)
        {
            return new CheckPassResult();
        }

        // For EPD results the device's own IsIssued flag counts as well, and only Electronic
        // records are considered.
        if (issueCheckParameters.IssueResult is BaseEpdResult result
            && !issueCheckParameters.IsTransfer)
        {
            // Example: an EPD whose only open record is of another type, and which reports itself
            // not issued, passes here but would fail the general query below.
            var issuedReading = db.IssueReturnRecords.FirstOrDefault(
                m => m.Type == IssueReturnRecordType.Electronic
                     && m.AssetId == sensorId
                     && m.DateIssued != null
                     && m.DateReturned == null);

            if (issuedReading != null || result.IsIssued)
            {
                var errorMessage = CustomResourceManager.GetCustomResourceOrDefault(
                    "IssueReturnRecordsController_Exception_AssetNotReturned",
                    typeof(BraviTraResources.LocalizedText));
                return new CheckFailResult(errorMessage);
            }

            return new CheckPassResult();
        }

        {
            // Reached for non-EPD results and for EPD transfers; any open record for the asset,
            // whatever its type, fails the check.
            var issuedRecord = db.IssueReturnRecords.FirstOrDefault(
                m => m.AssetId == sensorId
                     && m.DateIssued != null
                     && m.DateReturned == null);
            if (issuedRecord != null)
            {
                var errorMessage = CustomResourceManager.GetCustomResourceOrDefault(
                    "IssueReturnRecordsController_Exception_AssetNotReturned",
                    typeof(BraviTraResources.LocalizedText));
                return new CheckFailResult(errorMessage);
            }

            return new CheckPassResult();
        }
    }
}
