/*
 * Checks dosimeter alarm and warning thresholds and throws ArgumentException with a shared message
 * when a required threshold is not positive. ValidateSensorSettings picks the EPD or neutron rule
 * by runtime type. The neutron rule also fills in unset combined dose-rate thresholds on the
 * passed instance.
 */
using Sylenix.ElectronicDosemeter.Resources;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.Epd.Neutron;

namespace Sylenix.EpdReader.Extensions;

public static class EpdSettingsExtensions
{
    public static void ValidateSensorSettings(this BaseEpdSettings settings)
    {
        // A null argument matches neither type pattern, so it falls to the default branch and is
        // rejected with ArgumentException.
        switch (settings)
        {
            case EpdSettings epdSettings:
                ValidateEpdSettings(epdSettings);
                break;
            case NeutronEpdSettings neutronEpdSettings:
                ValidateNeutronEpdSettings(neutronEpdSettings);
                break;
            default:
                throw new ArgumentException("The settings must be of type EpdSettings or NeutronEpdSettings",
                    nameof(settings));
        }
    }

    public static void ValidateEpdSettings(this EpdSettings settings)
    {
        // The property pattern also fails for null, so a null instance throws here too.
        if (settings is not
            {
                Hp10DoseAlarmThreshold: > 0,
                Hp10DoseRateAlarmThreshold: > 0,
                Hp10DoseRateWarningThreshold: > 0,
                Hp07DoseAlarmThreshold: > 0,
                Hp07DoseRateAlarmThreshold: > 0,
                Hp07DoseRateWarningThreshold: > 0
            })
        {
            throw new ArgumentException(ErrorMessages.InvalidThresholds, nameof(settings));
        }
    }

    public static void ValidateNeutronEpdSettings(this NeutronEpdSettings settings)
    {
        if (settings is not
            {
                HpGDoseAlarmThreshold: > 0,
                HpGDoseRateAlarmThreshold: > 0,
                HpGDoseRateWarningThreshold: > 0,
                HpNDoseAlarmThreshold: > 0,
                HpNDoseRateAlarmThreshold: > 0,
                HpNDoseRateWarningThreshold: > 0,
                HpGPlusNDoseAlarmThreshold: > 0
            })
        {
            throw new ArgumentException(ErrorMessages.InvalidThresholds, nameof(settings));
        }

        // Zero counts as unset and is replaced by the sum of the HpG and HpN rate alarms, e.g. 5
        // and 3 give 8. This runs after validation, so both addends are already positive.
        if (settings.HpGPlusNDoseRateAlarmThreshold == 0)
        {
            settings.HpGPlusNDoseRateAlarmThreshold =
                settings.HpGDoseRateAlarmThreshold + settings.HpNDoseRateAlarmThreshold;
        }

        // The warning threshold is defaulted the same way, and a nonzero value supplied by the
        // caller is kept as it is.
        if (settings.HpGPlusNDoseRateWarningThreshold == 0)
        {
            settings.HpGPlusNDoseRateWarningThreshold =
                settings.HpGDoseRateWarningThreshold + settings.HpNDoseRateWarningThreshold;
        }
    }
}
