/*
 * Requires a classified user to hold an unexpired medical record before an asset is issued to
 * them. Unclassified or absent users pass without any database query. For classified users the
 * check queries UserMedicals by user ID and fails with a message naming the user when no record
 * qualifies.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using ClientResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display(nameof(ClassifiedUserCurrentMedicalCheck), typeof(LocalizedText))]
public class ClassifiedUserCurrentMedicalCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        CheckResult result;

        if (issueCheckParameters.User != null && issueCheckParameters.User.IsClassified)
        {
            // The cutoff is today's UTC calendar date, and the comparison is strict. A record that
            // expires today no longer counts, while one that expires tomorrow does. Any single
            // such record is enough.
            var currentTime = DateOnly.FromDateTime(DateTime.UtcNow);

            if (db.UserMedicals.Any(m => m.UserId == issueCheckParameters.User.ID && m.ExaminationExpiryDate > currentTime))
            {
                result = new CheckPassResult();
            }
            else
            {
                var format = CustomResourceManager.GetCustomResourceOrDefault(
                    nameof(ClientResources.LocalizedText.IssueReturnRecordsController_Exception_NoActiveUserMedical),
                    typeof(ClientResources.LocalizedText));
                var message = string.Format(format, issueCheckParameters.User.FullName);
                result = new CheckFailResult(message);
            }
        }
        else
        {
            result = new CheckPassResult();
        }

        return result;
    }
}
