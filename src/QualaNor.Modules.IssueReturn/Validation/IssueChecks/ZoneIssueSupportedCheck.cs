/*
 * Fails an issue when the requested zone is marked as not supporting issue, returning a localized
 * message; a request without a zone, or with a zone that supports issue, passes.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using QualaNor.Modules.IssueReturn.Resources;
using BraviTraResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display("ZoneIssueSupportedCheck", typeof(LocalizedText))]
public class ZoneIssueSupportedCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        CheckResult result;

        // The null test comes first, so requests that name no zone are never refused here.
        if (issueCheckParameters.Zone != null && !issueCheckParameters.Zone.IsIssueSupported)
        {
            var errorMessage = CustomResourceManager.GetCustomResourceOrDefault(
                "IssueReturnRecordsController_Exception_ZoneIsNotIssueSupported",
                typeof(BraviTraResources.LocalizedText));
            result = new CheckFailResult(errorMessage);
        }
        else
        {
            result = new CheckPassResult();
        }

        return result;
    }
}
