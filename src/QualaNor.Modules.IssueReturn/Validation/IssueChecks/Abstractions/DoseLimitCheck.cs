/*
 * Supplies concrete dose limit checks with the activity's alarm thresholds and the dose display
 * unit, then leaves the comparison to CheckDoseLimits.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Interfaces;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks.Abstractions;

public abstract class DoseLimitCheck : IIssueCheck
{
    /// <summary>
    /// Called only when an activity is present; either threshold may be null.
    /// </summary>
    protected abstract CheckResult CheckDoseLimits(CoreDbContext db, IssueCheckParameters issueCheckParameters, Unit displayUnit, double? hp07ThresholdValue, double? hp10ThresholdValue);

    public CheckResult CheckCanIssue(CoreDbContext db, IssueCheckParameters issueCheckParameters)
    {
        if (issueCheckParameters.Activity is null)
        {
            return new CheckPassResult(); //If no activity specified, no alarm thresholds are available
        }

        // The Hp10 threshold is read only when the settings are GammaDosemeterSettings, and the
        // Hp07 one only when they are BetaGammaDosemeterSettings; any other settings type yields
        // null.
        double? hp10ThresholdValue = (issueCheckParameters.Activity.SensorSettings as GammaDosemeterSettings)?.Hp10DoseAlarmThreshold;

        double? hp07ThresholdValue = (issueCheckParameters.Activity.SensorSettings as BetaGammaDosemeterSettings)?.Hp07DoseAlarmThreshold;

        var displayUnit = issueCheckParameters.DisplaySettings.GetDisplayUnit(typeof(Dose));

        return CheckDoseLimits(db, issueCheckParameters, displayUnit, hp07ThresholdValue, hp10ThresholdValue);
    }
}
