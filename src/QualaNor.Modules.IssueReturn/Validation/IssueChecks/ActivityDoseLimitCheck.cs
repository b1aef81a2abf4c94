/*
 * Fails an issue when the activity's remaining dose allowance for Hp07 or Hp10 does not cover the
 * given thresholds. The margin is the activity's limit minus the dose already summarised for it.
 * For example, a limit of 100 with 80 recorded leaves 20. The comparison itself is done by
 * ActivityDoseMarginChecker in the display unit.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Resources;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Abstractions;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Helpers;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks
{
    [Display(nameof(LocalizedText.ActivityDoseLimitCheck), typeof(LocalizedText))]
    public class ActivityDoseLimitCheck : DoseLimitCheck
    {
        protected override CheckResult CheckDoseLimits(
            CoreDbContext db,
            IssueCheckParameters issueCheckParameters,
            Unit displayUnit,
            double? hp07ThresholdValue,
            double? hp10ThresholdValue)
        {

            var activity = issueCheckParameters.Activity;
            // Without an activity there is no limit to enforce, so the issue passes.
            if (activity is null)
            {
                return new CheckPassResult();
            }

            // When neither limit is set on the activity, the margin lookup is skipped entirely.
            if (activity.Hp07DoseLimit is null && activity.Hp10DoseLimit is null)
            {
                return new CheckPassResult();
            }

            var doseMargin = db.GetDoseMargin(activity);

            var checker = new ActivityDoseMarginChecker(doseMargin, displayUnit);

            var hp07Result = checker.CheckHp07DoseLimit(hp07ThresholdValue);
            var hp10Result = checker.CheckHp10DoseLimit(hp10ThresholdValue);


            // If both fail, their messages are combined into one failure, one per line, with the
            // Hp07 message first.
            if (hp07Result.Result.Equals(PassOrFail.Fail) && hp10Result.Result.Equals(PassOrFail.Fail))
            {
                return new CheckFailResult(string.Join(Environment.NewLine,
                    hp07Result.FailureMessage,
                    hp10Result.FailureMessage));
            }
            // A single failure returns the checker's own result unchanged, so its message is kept
            // as is.
            if (hp07Result.Result.Equals(PassOrFail.Fail))
            {
                return hp07Result;
            }
            if (hp10Result.Result.Equals(PassOrFail.Fail))
            {
                return hp10Result;
            }
            return new CheckPassResult();
        }
    }
}
