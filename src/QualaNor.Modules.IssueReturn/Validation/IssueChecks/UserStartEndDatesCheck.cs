/*
 * Checks that today's UTC date lies within the user's optional start and end dates, with both
 * bounds inclusive. A missing user, or a user with neither date set, passes. Failures name the
 * user and the crossed date in yyyy-MM-dd form, using the start-date message when today is too
 * early and the end-date message when it is too late.
 */
using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Helpers;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using QualaNor.Modules.IssueReturn.Resources;
using BraviTraResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display("UserStartEndDatesCheck", typeof(LocalizedText))]
public class UserStartEndDatesCheck : IIssueCheck
{
    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        CheckResult result;

        if (issueCheckParameters.User != null)
        {
            var user = issueCheckParameters.User;
            // Only the date part is used, so times on the stored dates never matter; the day is
            // the UTC one, not the client's.
            var now = DateTimeOffset.UtcNow.Date;

            if (!user.StartDate.HasValue && !user.EndDate.HasValue)
            {
                result = new CheckPassResult();
            }
            else if (user.StartDate.HasValue && !user.EndDate.HasValue)
            {
                // With only a start date set, any day from the start day onward passes, and there
                // is no upper bound.
                if (now >= user.StartDate.Value.Date)
                {
                    result = new CheckPassResult();
                }
                else
                {
                    var errorMessage = string.Format(
                        CustomResourceManager.GetCustomResourceOrDefault(
                            "IssueReturnRecordsController_Exception_UserBeforeStartDate",
                            typeof(BraviTraResources.LocalizedText)),
                        user.FullName,
                        user.StartDate.Value.ToString("yyyy-MM-dd"));
                    result = new CheckFailResult(errorMessage);
                }
            }
            else
            {
                // Reached whenever an end date is set, with or without a start date. Example:
                // start on the 10th, end on the 20th; on the 20th this passes, on the 9th the next
                // branch fails with the start date, and on the 21st the last branch fails with the
                // end date.
                if ((!user.StartDate.HasValue || now >= user.StartDate.Value.Date) && now <= user.EndDate.Value.Date)
                {
                    result = new CheckPassResult();
                }
                else if (user.StartDate.HasValue && now < user.StartDate.Value.Date)
                {
                    var errorMessage = string.Format(
                        CustomResourceManager.GetCustomResourceOrDefault(
                            "IssueReturnRecordsController_Exception_UserBeforeStartDate",
                            typeof(BraviTraResources.LocalizedText)),
                        user.FullName,
                        user.StartDate.Value.ToString("yyyy-MM-dd"));
                    result = new CheckFailResult(errorMessage);
                }
                else
                {
                    // Only a date past the end date reaches here, since a date earlier than the
                    // start date was caught above.
                    var errorMessage = string.Format(
                        CustomResourceManager.GetCustomResourceOrDefault(
                            "IssueReturnRecordsController_Exception_UserAfterEndDate",
                            typeof(BraviTraResources.LocalizedText)),
                        user.FullName,
                        user.EndDate.Value.ToString("yyyy-MM-dd"));
                    result = new CheckFailResult(errorMessage);
                }
            }
        }
        else
        {
            result = new CheckPassResult();
        }

        return result;
    }
}
