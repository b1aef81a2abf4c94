using QualaNor.Client.Shared.Helpers;
using QualaNor.Modules.IssueReturn.Models;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Helpers.Abstractions;
using QualaNor.SensorTypes.Units;
using QualaNor.Modules.IssueReturn.Resources;
using BraviTraResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks.Helpers;

/// <summary>
/// Gives the activity-specific failure messages for dose margin checks, with values shown in the
/// display unit.
/// </summary>
public class ActivityDoseMarginChecker : DoseMarginChecker
{
    public ActivityDoseMarginChecker(DoseMargin doseMargin, Unit displayUnit)
        : base(doseMargin, displayUnit)
    {
    }

    /// <summary>
    /// Exceeded dose margin.
    /// Returns the message to use when the Activity already exceeded one (or more) of the dose limits and activity issue/return is disallowed.
    /// </summary>
    protected override string GetHp07AlreadyExceededMessage()
    {
        var result = string.Format(
            CustomResourceManager.GetCustomResourceOrDefault(
                "IssueReturnRecordsController_Exception_ActivityHp07DoseLimitExceeded",
                typeof(BraviTraResources.LocalizedText)),
            (displayUnit.FromStorageUnit(-doseMargin.Hp07Dose!.Value).ToString(displayUnit.PrecisionFormat) + " " + displayUnit.DisplayName));

        return result;
    }

    /// <summary>
    /// Ending Limit Exceeded.
    /// Returns the message to use when the activity exceeds the dose margin and activity issue/return is disallowed.
    /// </summary>
    protected override string GetHp07WillBeExceededMessage(double thresholdValue)
    {
        var result = string.Format(
            CustomResourceManager.GetCustomResourceOrDefault(
                "IssueReturnRecordsController_Exception_ActivityExceedsActivitysHp07DoseMargin",
                typeof(BraviTraResources.LocalizedText)),
            (displayUnit.FromStorageUnit(doseMargin.Hp07Dose!.Value).ToString(displayUnit.PrecisionFormat) + " " + displayUnit.DisplayName),
            (displayUnit.FromStorageUnit(thresholdValue).ToString(displayUnit.PrecisionFormat) + " " + displayUnit.DisplayName));

        return result;
    }

    /// <summary>
    /// Exceeded HP10 dose margin.
    /// Returns the message to use when the Activity's HP10 dose limit has already been exceeded and activity issue/return is disallowed.
    /// </summary>
    protected override string GetHp10AlreadyExceededMessage()
    {
        var result = string.Format(
            CustomResourceManager.GetCustomResourceOrDefault(
                "IssueReturnRecordsController_Exception_ActivityHp10DoseLimitExceeded",
                typeof(BraviTraResources.LocalizedText)),
            (displayUnit.FromStorageUnit(-doseMargin.Hp10Dose!.Value).ToString(displayUnit.PrecisionFormat) + " " + displayUnit.DisplayName));

        return result;
    }

    /// <summary>
    /// Ending Limit Exceeded.
    /// Returns the message to use when the activity exceeds the dose margin and activity issue/return is disallowed.
    /// </summary>
    protected override string GetHp10WillBeExceededMessage(double thresholdValue)
    {
        var result = string.Format(
            CustomResourceManager.GetCustomResourceOrDefault(
                "IssueReturnRecordsController_Exception_ActivityExceedsActivitysHp10DoseMargin",
                typeof(BraviTraResources.LocalizedText)),
            (displayUnit.FromStorageUnit(doseMargin.Hp10Dose!.Value).ToString(displayUnit.PrecisionFormat) + " " + displayUnit.DisplayName),
            (displayUnit.FromStorageUnit(thresholdValue).ToString(displayUnit.PrecisionFormat) + " " + displayUnit.DisplayName));

        return result;
    }
}
