/*
 * Requires an asset whose type demands a probe to have one linked before issue. Only the Always
 * requirement is enforced. Any other ProbeRequirement value passes, and so does a missing asset.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using QualaNor.SensorTypes;
using ClientResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display(nameof(ProbePresenceCheck), typeof(LocalizedText))]
public class ProbePresenceCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        CheckResult result = new CheckPassResult();

        if (issueCheckParameters.Asset != null)
        {
            var probeRequirement = issueCheckParameters.Asset.AssetType.ProbeRequirement;
            if (probeRequirement == ProbeRequirement.Always)
            {
                // The link is judged only by ProbeId having a value. No database lookup happens
                // and the Probe object itself is not read. The fail message is a fixed text.
                if (!issueCheckParameters.Asset.ProbeId.HasValue)
                {
                    var message = CustomResourceManager.GetCustomResourceOrDefault(
                        nameof(ClientResources.LocalizedText.IssueReturnRecordsController_Exception_ProbeRequired),
                        typeof(ClientResources.LocalizedText));
                    result = new CheckFailResult(message);
                }
            }
        }

        return result;
    }
}
