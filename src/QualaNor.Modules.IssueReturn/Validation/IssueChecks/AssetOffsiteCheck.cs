/*
 * Refuses to issue an asset whose database row is flagged offsite. The passed asset supplies only
 * its ID. The row is read again through the context, so the offsite flag comes from stored data
 * rather than from the object passed in.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using ClientResources = QualaNor.Client.Shared.Resources.BraviTra;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display(nameof(AssetOffsiteCheck), typeof(LocalizedText))]
public class AssetOffsiteCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        CheckResult result = new CheckPassResult();

        var assetId = issueCheckParameters.Asset?.ID;
        if (assetId != null)
        {
            var asset = db.Assets.Where(m => m.ID == assetId).Include(m => m.CurrentIssueZone).Include(m => m.CurrentMoveZone).FirstOrDefault();

            // IsOffsite is compared with true, so a null flag passes, just as a missing row does.
            // The message gets the asset's full name and its current zone name.
            if (asset != null && asset.IsOffsite == true)
            {
                var format = CustomResourceManager.GetCustomResourceOrDefault(
                    nameof(ClientResources.LocalizedText.IssueReturnRecordsController_Exception_AssetIsOffsite),
                    typeof(ClientResources.LocalizedText));
                var message = string.Format(format, asset.FullName, asset.CurrentZone.Name);

                result = new CheckFailResult(message);
            }
        }

        return result;
    }
}
