using QualaNor.Client.Shared.Helpers;
using QualaNor.Modules.IssueReturn.Models;
using QualaNor.Modules.IssueReturn.Validation.IssueChecks.Helpers.Abstractions;
using QualaNor.SensorTypes.Units;
using QualaNor.Modules.IssueReturn.Resources;
using BraviTraResources = QualaNor.Client.Shared.Resources.BraviTra;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks.Helpers;

/// <summary>
/// Gives the user-specific failure messages; the arithmetic matches the activity checker and only
/// the resource keys differ.
/// </summary>
public class UserDoseMarginChecker : DoseMarginChecker
{
    public UserDoseMarginChecker(DoseMargin doseMargin, Unit displayUnit)
        : base(doseMargin, displayUnit)
    {
    }

    /// <summary>
    /// Exceeded dose margin.
    /// Returns the message to use when the Users HP07 dose limit has already been exceeded and user issue/return is disallowed.
    /// </summary>
    protected override string GetHp07AlreadyExceededMessage()
    {
        var result = string.Format(
            CustomResourceManager.GetCustomResourceOrDefault(
                "IssueReturnRecordsController_Exception_Hp07DoseLimitExceeded",
                typeof(BraviTraResources.LocalizedText)),
            (displayUnit.FromStorageUnit(-doseMargin.Hp07Dose!.Value).ToString(displayUnit.PrecisionFormat) + " " + displayUnit.DisplayName));

        return result;
    }

    /// <summary>
    /// Ending Limit Exceeded.
    /// Returns the message to use when the user exceeds the dose margin and user issue/return is disallowed.
    /// </summary>
    protected override string GetHp07WillBeExceededMessage(double thresholdValue)
    {
        var result = string.Format(
            CustomResourceManager.GetCustomResourceOrDefault(
                "IssueReturnRecordsController_Exception_ActivityExceedsUsersHp07DoseMargin",
                typeof(BraviTraResources.LocalizedText)),
            (displayUnit.FromStorageUnit(doseMargin.Hp07Dose!.Value).ToString(displayUnit.PrecisionFormat) + " " + displayUnit.DisplayName),
            (displayUnit.FromStorageUnit(thresholdValue).ToString(displayUnit.PrecisionFormat) + " " + displayUnit.DisplayName));

        return result;
    }

    /// <summary>
    /// Exceeded dose margin.
    /// Returns the message to use when the Users HP10 dose limit has already been exceeded and user issue/return is disallowed.
    /// </summary>
    protected override string GetHp10AlreadyExceededMessage()
    {
        var result = string.Format(
            CustomResourceManager.GetCustomResourceOrDefault(
                "IssueReturnRecordsController_Exception_Hp10DoseLimitExceeded",
                typeof(BraviTraResources.LocalizedText)),
            (displayUnit.FromStorageUnit(-doseMargin.Hp10Dose!.Value).ToString(displayUnit.PrecisionFormat) + " " + displayUnit.DisplayName));

        return result;
    }

    /// <summary>
    /// Ending Limit Exceeded.
    /// Returns the message to use when the user exceeds the dose margin and user issue/return is disallowed.
    /// </summary>
    protected override string GetHp10WillBeExceededMessage(double thresholdValue)
    {
        var result = string.Format(
            CustomResourceManager.GetCustomResourceOrDefault(
                "IssueReturnRecordsController_Exception_ActivityExceedsUsersHp10DoseMargin",
                typeof(BraviTraResources.LocalizedText)),
            (displayUnit.FromStorageUnit(doseMargin.Hp10Dose!.Value).ToString(displayUnit.PrecisionFormat) + " " + displayUnit.DisplayName),
            (displayUnit.FromStorageUnit(thresholdValue).ToString(displayUnit.PrecisionFormat) + " " + displayUnit.DisplayName));

        return result;
    }
}
