/*
 * Blocks issue to a user who holds an unexpired medical record with any fitness category marked as
 * blocking access, and names the user in the localized failure message. Requests with no user
 * pass.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using QualaNor.Client.Shared.Extensions;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Core.DbModels;
using BraviTraResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display("UserMedicalIsBlockedCheck", typeof(LocalizedText))]
public class UserMedicalIsBlockedCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        if (issueCheckParameters.User != null)
        {
            // Only the UTC date is compared, and the expiry must be strictly later, so a medical
            // that expires today no longer counts.
            var currentTime = DateOnly.FromDateTime(DateTime.UtcNow);
            // Flattens the fitness categories of every unexpired medical and asks whether any of
            // them blocks access; a user with no current medicals passes.
            var userHasActiveBlockingMedical = db.UserMedicals
                .Where(m => m.UserId == issueCheckParameters.User.ID
                             && m.ExaminationExpiryDate > currentTime)
                .SelectMany(m => m.FitnessCategories)
                .Any(m => m.FitnessCategory.IsRcaAccessBlocked);

            if (userHasActiveBlockingMedical)
            {
                var message = string.Format(
                    CustomResourceManager.GetCustomResourceOrDefault(
                        "IssueReturnRecordsController_Exception_UserHasBlockingFitnessCategory",
                        typeof(BraviTraResources.LocalizedText)),
                    issueCheckParameters.User.FullName);
                return new CheckFailResult(message);
            }

            return new CheckPassResult();
        }

        return new CheckPassResult();
    }
}
