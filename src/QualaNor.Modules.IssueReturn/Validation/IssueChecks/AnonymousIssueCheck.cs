/*
 * Blocks an issue with no user attached when the display settings turn anonymous issue off. An
 * issue for a known user always passes, whatever that setting is.
 */
using SharedText = QualaNor.Client.Shared.Resources.BraviTra.LocalizedText;
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display(nameof(LocalizedText.AnonymousIssueCheck), typeof(LocalizedText))]
public class AnonymousIssueCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters) =>

        (issueCheckParameters.User is null && !issueCheckParameters.DisplaySettings.IsAnonymousIssueEnabled)
        ? new CheckFailResult(QualaNor.Client.Shared.Helpers.CustomResourceManager.GetCustomResourceOrDefault("IssueReturnRecordsController_Exception_AnonymousIssueDisabled", typeof(SharedText)))
        : new CheckPassResult();
}
