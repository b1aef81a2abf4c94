/*
 * Decides whether a user may be issued a sensor by comparing the user's dose margins against the
 * HP07 and HP10 threshold values. Each configured limit (year, quarter, month, then day) gets its
 * own margin from the database and its own UserDoseMarginChecker. The first limit that fails ends
 * the loop, and its result is returned. A missing user, or a user with no limits set, passes.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Abstractions;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.SensorTypes.Units;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Helpers;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks;

[Display("UserDoseLimitCheck", typeof(LocalizedText))]
public class UserDoseLimitCheck : DoseLimitCheck
{
    /// <summary>
    /// User dose margin.
    /// </summary>
    protected override CheckResult CheckDoseLimits(CoreDbContext db, IssueCheckParameters issueCheckParameters, Unit displayUnit, double? hp07ThresholdValue, double? hp10ThresholdValue)
    {
        var result = (CheckResult)new CheckPassResult();
        var user = issueCheckParameters.User;
        if (user != null)
        {
            var allLimits = new[]
            {
                user.YearDoseLimit,
                user.QuarterDoseLimit,
                user.MonthDoseLimit,
                user.DayDoseLimit,
            };

            // Null limits are skipped, so only configured periods are checked, in the order of the
            // array above.
            foreach (var limit in allLimits.Where(m => m != null))
            {
                var doseMargin = db.GetDoseMargin(
                    user,
                    limit,
                    issueCheckParameters.DateIssued,
                    issueCheckParameters.ClientTimeZone);

                var userDoseMarginChecker = new UserDoseMarginChecker(doseMargin, displayUnit);

                var hp07LimitCheck = userDoseMarginChecker.CheckHp07DoseLimit(hp07ThresholdValue);
                var hp10LimitCheck = userDoseMarginChecker.CheckHp10DoseLimit(hp10ThresholdValue);

                // When both doses fail, the two messages are joined on separate lines into one
                // failure, so neither message is lost.
                if (hp07LimitCheck.Result.Equals(PassOrFail.Fail)
                    && hp10LimitCheck.Result.Equals(PassOrFail.Fail))
                {
                    var combinedMessage = string.Join(Environment.NewLine, hp07LimitCheck.FailureMessage, hp10LimitCheck.FailureMessage);
                    result = new CheckFailResult(combinedMessage);
                }
                else if (hp07LimitCheck.Result.Equals(PassOrFail.Fail))
                {
                    result = hp07LimitCheck;
                }
                else if (hp10LimitCheck.Result.Equals(PassOrFail.Fail))
                {
                    result = hp10LimitCheck;
                }
                else
                {
                    // Reset for each limit; because the loop breaks on the first failure, a pass
                    // result here means every earlier limit also passed.
                    result = new CheckPassResult();
                }

                if (result.Result.Equals(PassOrFail.Fail))
                {
                    break;
                }
            }
        }

        return result;
    }
}
