using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using QualaNor.Modules.IssueReturn.Resources;
using BraviTraResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

/// <summary>
/// Blocks issue to a user who still holds a sensor that has not been returned, so one person never
/// wears two at once; a missing user, a transfer, or the sensor being issued itself passes.
/// </summary>
[Display("UserReturnedSensorsCheck", typeof(LocalizedText))]
public class UserReturnedSensorsCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        if (issueCheckParameters.User is null || issueCheckParameters.IsTransfer || issueCheckParameters.IsTaskTransfer)
        {
            return new CheckPassResult();
        }

        var userId = issueCheckParameters.User.ID;
        var assetId = issueCheckParameters.Asset?.ID;

        var hasUnreturnedSensor = db.IssueReturnRecords.Any(
            m => m.UserId == userId
                 && m.Asset is Sensor
                 && m.AssetId != assetId
                 && m.DateIssued != null
                 && m.DateReturned == null);

        if (hasUnreturnedSensor)
        {
            var errorMessage = CustomResourceManager.GetCustomResourceOrDefault(
                "IssueReturnRecordsController_Exception_UserNotReturned",
                typeof(BraviTraResources.LocalizedText));
            return new CheckFailResult(errorMessage);
        }

        return new CheckPassResult();
    }
}
