/*
 * Fails an issue when the probe attached to the asset carries a state marked as preventing use. It
 * works like the asset-level state check, but for the probe. No asset, or no probe on the asset,
 * means a pass.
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

[Display(nameof(ProbeStateCheck), typeof(LocalizedText))]
public class ProbeStateCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        CheckResult result = new CheckPassResult();

        if (issueCheckParameters.Asset != null && issueCheckParameters.Asset.Probe != null)
        {
            // The probe's States are read from the passed object, not through db. The out value
            // names the blocking state in the message and is read only when a match is found. A
            // null PreventsUse does not block.
            var isProbeStatePreventsUse = issueCheckParameters.Asset.Probe.States.Select(m => m.State).Any(m => m.PreventsUse == true, out AssetState blockingState);

            if (isProbeStatePreventsUse)
            {
                var format = CustomResourceManager.GetCustomResourceOrDefault(
                    nameof(ClientResources.LocalizedText.ProbeStateCheck_FailureMessage),
                    typeof(ClientResources.LocalizedText));
                var message = string.Format(format, blockingState.Name);
                result = new CheckFailResult(message);
            }
        }

        return result;
    }
}
