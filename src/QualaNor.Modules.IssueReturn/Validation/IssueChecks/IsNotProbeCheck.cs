/*
 * Forbids issuing an asset whose asset type is a probe, failing with a fixed localized message. No
 * asset, or an asset of a non-probe type, passes.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using ClientResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display(nameof(IsNotProbeCheck), typeof(LocalizedText))]
public class IsNotProbeCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        CheckResult result = new CheckPassResult();

        // Only the AssetType on the passed asset is read, so the check makes no database call even
        // though a context is supplied.
        if (issueCheckParameters.Asset != null && issueCheckParameters.Asset.AssetType.IsProbe)
        {
            var message = CustomResourceManager.GetCustomResourceOrDefault(
                nameof(ClientResources.LocalizedText.IssueReturnRecordsController_Exception_IsProbe),
                typeof(ClientResources.LocalizedText));
            result = new CheckFailResult(message);
        }

        return result;
    }
}
