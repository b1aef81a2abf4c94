/*
 * Fails an issue when the given user exists but is disabled, with a localized user-disabled
 * message; a request with no user, or with an enabled user, passes.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using QualaNor.Modules.IssueReturn.Resources;
using BraviTraResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display("UserEnabledCheck", typeof(LocalizedText))]
public class UserEnabledCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        CheckResult result;

        // The null test comes first, so a request without a user passes rather than throwing.
        if (issueCheckParameters.User != null && !issueCheckParameters.User.IsEnabled)
        {
            var errorMessage = CustomResourceManager.GetCustomResourceOrDefault(
                "IssueReturnRecordsController_Exception_UserDisabled",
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
