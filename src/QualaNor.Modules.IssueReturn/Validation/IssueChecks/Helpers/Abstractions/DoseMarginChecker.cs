using QualaNor.Core.DbModels.EventTriggers.ReturnChecks;
using QualaNor.Modules.IssueReturn.Models;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Modules.IssueReturn.Validation.IssueChecks.Helpers.Abstractions;

/// <summary>
/// Abstract base class providing dose margin threshold checking logic.
/// Handles the common logic for validating HP10 and HP0.07 dose thresholds.
/// Subclasses must implement message generation for specific issue/return operations.
/// </summary>
public abstract class DoseMarginChecker
{
    protected readonly DoseMargin doseMargin;
    protected readonly Unit displayUnit;

    /// <summary>
    /// The display unit is kept so that derived classes can format threshold values in their
    /// messages.
    /// </summary>
    protected DoseMarginChecker(DoseMargin doseMargin, Unit displayUnit)
    {
        this.doseMargin = doseMargin;
        this.displayUnit = displayUnit;
    }

    /// <summary>
    /// Checks if the HP0.07 dose would exceed the threshold.
    /// Returns a failed result if the limit is exceeded or already exceeded.
    /// </summary>
    public CheckResult CheckHp07DoseLimit(double? hp07ThresholdValue)
    {
        // A missing remaining dose or a missing threshold always passes, and a threshold exactly
        // equal to the remaining dose also passes, because only a strictly greater threshold
        // fails.
        if (doseMargin.Hp07Dose.HasValue && hp07ThresholdValue.HasValue &&
            hp07ThresholdValue.Value > doseMargin.Hp07Dose.Value)
        {
            // A negative remaining dose means the limit has already been passed, so the message
            // says so instead of quoting the threshold that would be exceeded.
            string message = doseMargin.Hp07Dose < 0
                ? GetHp07AlreadyExceededMessage()
                : GetHp07WillBeExceededMessage(hp07ThresholdValue.Value);

            return new CheckFailResult(message);
        }

        return new CheckPassResult();
    }

    /// <summary>
    /// Checks if the HP10 dose would exceed the threshold.
    /// Returns a failed result if the limit is exceeded or already exceeded.
    /// </summary>
    public CheckResult CheckHp10DoseLimit(double? hp10ThresholdValue)
    {
        // This follows the same rules as the HP0.07 check: a missing value on either side passes,
        // and only a threshold strictly above the remaining dose fails.
        if (doseMargin.Hp10Dose.HasValue && hp10ThresholdValue.HasValue &&
            hp10ThresholdValue.Value > doseMargin.Hp10Dose.Value)
        {
            // A negative remaining dose selects the already-exceeded message. For example, a
            // remaining dose of -0.2 with any threshold above it gives that message.
            string message = doseMargin.Hp10Dose < 0
                ? GetHp10AlreadyExceededMessage()
                : GetHp10WillBeExceededMessage(hp10ThresholdValue.Value);

            return new CheckFailResult(message);
        }

        return new CheckPassResult();
    }

    /// <summary>
    /// Gets the localized message when HP0.07 is already exceeded (negative remaining).
    /// Implemented by derived classes for context-specific messaging.
    /// </summary>
    protected abstract string GetHp07AlreadyExceededMessage();

    /// <summary>
    /// Gets the localized message when HP0.07 will be exceeded after the operation.
    /// Implemented by derived classes for context-specific messaging.
    /// </summary>
    protected abstract string GetHp07WillBeExceededMessage(double thresholdValue);

    /// <summary>
    /// Gets the localized message when HP10 is already exceeded (negative remaining).
    /// Implemented by derived classes for context-specific messaging.
    /// </summary>
    protected abstract string GetHp10AlreadyExceededMessage();

    /// <summary>
    /// Gets the localized message when HP10 will be exceeded after the operation.
    /// Implemented by derived classes for context-specific messaging.
    /// </summary>
    protected abstract string GetHp10WillBeExceededMessage(double thresholdValue);
}
