/*
 * Blocks an issue against an activity that exists but is disabled. With no activity, or with an
 * enabled one, the check passes. The failure text is looked up by key through the custom resource
 * manager, with the shared text resources as the fallback source.
 */
using SharedText = QualaNor.Client.Shared.Resources.BraviTra.LocalizedText;
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks.Interfaces;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks
{
    [Display(nameof(LocalizedText.ActivityEnabledCheck), typeof(LocalizedText))]
    public class ActivityEnabledCheck : IIssueCheck
    {
        public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
        {
            if (issueCheckParameters.Activity != null && !issueCheckParameters.Activity.IsEnabled)
            {
                string failureMessage = QualaNor.Client.Shared.Helpers.CustomResourceManager.GetCustomResourceOrDefault("IssueReturnRecordsController_Exception_ActivityDisabled", typeof(SharedText));
                return new CheckFailResult(failureMessage);
            }
            else
            {
                return new CheckPassResult();
            }
        }
    }
}
