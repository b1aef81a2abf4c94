/*
 * Fails an issue when any state attached to the asset is marked as preventing use, and names that
 * state in the localized message. Without an asset the check passes at once. The database context
 * is unused.
 */
using Sylenix.CS.Attributes;
using Sylenix.Linq;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using ClientResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display(nameof(AssetStateCheck), typeof(LocalizedText))]
public class AssetStateCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        if (issueCheckParameters.Asset == null)
        {
            return new CheckPassResult();
        }

        CheckResult result;
        // This Sylenix.Linq Any overload both answers the question and outputs a state that meets
        // the predicate. That output is read only when Any returns true. A null PreventsUse counts
        // as not blocking.
        var isAssetStatePreventsUse = issueCheckParameters.Asset.States.Select(m => m.State).Any(m => m.PreventsUse == true, out AssetState blockingState);

        if (isAssetStatePreventsUse)
        {
            var format = CustomResourceManager.GetCustomResourceOrDefault(
                    nameof(ClientResources.LocalizedText.AssetStateCheck_FailureMessage),
                    typeof(ClientResources.LocalizedText));
            var message = string.Format(format, blockingState.Name);
            result = new CheckFailResult(message);
        }
        else
        {
            result = new CheckPassResult();
        }

        return result;
    }
}
