/*
 * Fails the issue when the supplied asset is marked disabled, reading IsEnabled from the asset
 * object passed in rather than from the database.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Client.Shared.Resources.BraviTra;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks
{
    [Display("SensorEnabledCheck", typeof(Resources.LocalizedText))]
    public class SensorEnabledCheck : IIssueCheck
    {
        public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
        {
            // With no asset there is nothing to test, so the check passes; the database context is
            // never used.
            if (issueCheckParameters.Asset == null)
            {
                return new CheckPassResult();
            }

            // A disabled asset fails regardless of record type or user.
            if (!issueCheckParameters.Asset.IsEnabled)
            {
                var checkFailDescription = CustomResourceManager.GetCustomResourceOrDefault(nameof(LocalizedText.IssueReturnRecordsController_Exception_AssetDisabled), typeof(LocalizedText));
                return new CheckFailResult(checkFailDescription);
            }

            return new CheckPassResult();
        }
    }
}
