/*
 * Decides whether issuing may proceed for a user based on their passbook records. It passes when
 * there is no user, when the user has no records, or when at least one record has no SentOutTime,
 * and otherwise fails with a localized message. In effect a user whose every passbook record has
 * been sent out is blocked.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.Database;
using QualaNor.Core.Resources;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Attributes;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using System.Linq;
using BraviTraLocalizedText = QualaNor.Client.Shared.Resources.BraviTra.LocalizedText;
using ReturnChecks = QualaNor.Core.DbModels.EventTriggers.ReturnChecks;

namespace QualaNor.Modules.ClassifiedWorkers.Validation.IssueChecks
{
    [Display("PassbookOutCheck", typeof(Resources.LocalizedText))]
    [RequiresModule(typeof(ClassifiedWorkersModule))]
    public class PassbookOutCheck : IIssueCheck
    {
        public ReturnChecks.CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
        {
            if (issueCheckParameters.User == null)
            {
                return new ReturnChecks.CheckPassResult();
            }

            var allUserPassbookRecords = db.PassbookRecords.Where(m => m.UserId == issueCheckParameters.User.ID);

            if (!allUserPassbookRecords.Any())
            {
                return new ReturnChecks.CheckPassResult();
            }

            // Despite its name this is a bool that is true if any record is still unsent, which is
            // enough to pass.
            var allNotReturnedYetPassbookRecords = allUserPassbookRecords.Any(r => !r.SentOutTime.HasValue);

            if (allNotReturnedYetPassbookRecords)
            {
                return new ReturnChecks.CheckPassResult();
            }

            // The message comes from CustomResourceManager under a fixed key, given the BraviTra
            // LocalizedText type.
            var failMessage = CustomResourceManager.GetCustomResourceOrDefault(
                "IssueReturnRecordsController_Exception_PassbookOut",
                typeof(BraviTraLocalizedText));

            return new ReturnChecks.CheckFailResult(failMessage);
        }
    }
}
