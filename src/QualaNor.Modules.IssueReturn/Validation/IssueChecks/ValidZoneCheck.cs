/*
 * Fails an issue when the activity belongs to one zone but the request is for a different zone,
 * with a localized message. If either the activity's zone or the requested zone is absent, nothing
 * is compared and the check passes.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using QualaNor.Modules.IssueReturn.Resources;
using BraviTraResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display("ValidZoneCheck", typeof(LocalizedText))]
public class ValidZoneCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        CheckResult result;

        // Null-conditional access means a missing activity or zone skips the comparison instead of
        // throwing.
        if (issueCheckParameters.Activity?.ZoneId != null && issueCheckParameters.Zone?.ID != null)
        {
            if (issueCheckParameters.Zone.ID != issueCheckParameters.Activity.ZoneId)
            {
                var errorMessage = CustomResourceManager.GetCustomResourceOrDefault(
                    "IssueReturnRecordsController_Exception_ActivityNotValidForZone",
                    typeof(BraviTraResources.LocalizedText));

                result = new CheckFailResult(errorMessage);
            }
            else
            {
                result = new CheckPassResult();
            }
        }
        else
        {
            result = new CheckPassResult();
        }

        return result;
    }
}
