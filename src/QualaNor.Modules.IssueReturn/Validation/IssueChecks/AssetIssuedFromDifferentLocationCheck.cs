/*
 * Blocks issuing an asset at a kiosk whose issue zone differs from the zone the asset currently
 * sits in. It returns a fail result with a localized, formatted message, and a pass result
 * otherwise. Only the parameters object is read; the database context goes unused.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using ClientResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display(nameof(AssetIssuedFromDifferentLocationCheck), typeof(LocalizedText))]
public class AssetIssuedFromDifferentLocationCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        CheckResult result = new CheckPassResult();

        // If any piece is missing (no kiosk zone, no asset, or an asset with no current zone), the
        // check passes, so only a known mismatch fails.
        if (issueCheckParameters.KioskIssueZone != null &&
            issueCheckParameters.Asset != null &&
            issueCheckParameters.Asset.CurrentZone != null &&
            issueCheckParameters.Asset.CurrentZone != issueCheckParameters.KioskIssueZone)
        {
            var format = CustomResourceManager.GetCustomResourceOrDefault(
                nameof(ClientResources.LocalizedText.IssueReturnRecordsController_Exception_IssuedFromDifferentLocation),
                typeof(ClientResources.LocalizedText));
            var message = string.Format(format, issueCheckParameters.Asset.FullName, issueCheckParameters.Asset.CurrentZone.Name, issueCheckParameters.KioskIssueZone.Name);

            result = new CheckFailResult(message);
        }

        return result;
    }
}
