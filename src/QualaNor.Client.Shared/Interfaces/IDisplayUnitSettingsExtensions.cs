/*
 * Copies display unit settings between objects and resolves the unit to display for a quantity
 * type. CopyDisplaySettingsTo walks the properties declared on IDisplayUnitSettings and copies
 * each one by name through reflection on the runtime types. GetDisplayUnits dispatches on the
 * quantity type to one of the per-quantity getters. Each getter picks the first unit whose Name
 * equals the stored setting string and otherwise returns the DefaultDisplayUnit of a new instance
 * of that quantity.
 */
using System;
using System.Linq;
using QualaNor.SensorTypes.Units;

namespace QualaNor.Client.Shared.Interfaces
{
    public static class IDisplayUnitSettingsExtensions
    {
        public static void CopyDisplaySettingsTo(this IDisplayUnitSettings source, IDisplayUnitSettings target)
        {
            // Source is checked before target, so when both are null the exception names source.
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }
            else if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            var sourceProperties = source.GetType();
            var targetProperties = target.GetType();

            // Only the properties declared on the interface are copied, so any extra settings on
            // the implementing classes stay untouched.
            var propertyInfos = typeof(IDisplayUnitSettings).GetProperties();
            foreach (var propertyInfo in propertyInfos)
            {
                // Lookup is by name on each concrete runtime type, so source and target may be
                // different classes as long as each exposes a public property with that name.
                var sourcePropertyInfo = sourceProperties.GetProperty(propertyInfo.Name);
                var targetPropertyInfo = targetProperties.GetProperty(propertyInfo.Name);
                var sourceValue = sourcePropertyInfo.GetValue(source);
                // Values are assigned as they are, without conversion, so the matching properties
                // on both types must accept the same value type.
                targetPropertyInfo.SetValue(target, sourceValue);
            }
        }

        public static Unit GetDisplayUnits(this IDisplayUnitSettings settings, Type unitsType)
        {
            // A null type returns null, while an unsupported non-null type throws
            // NotSupportedException.
            if (unitsType == null) { return null; }

            // Types are compared for exact equality, so a type derived from one of these
            // quantities is not matched and falls through to the exception.
            if (unitsType == typeof(DoseRate))
            { return GetDoseRateDisplayUnit(settings); }
            else if (unitsType == typeof(Dose))
            { return GetDoseDisplayUnit(settings); }
            else if (unitsType == typeof(Temperature))
            { return GetTemperatureDisplayUnit(settings); }
            else if (unitsType == typeof(ExposureRate))
            { return GetExposureRateDisplayUnit(settings); }
            else if (unitsType == typeof(Radioactivity))
            { return GetRadioactivityDisplayUnit(settings); }
            else if (unitsType == typeof(CountRate))
            { return GetCountRateDisplayUnit(settings); }
            else if (unitsType == typeof(FlowRate))
            { return GetFlowRateDisplayUnit(settings); }
            else if (unitsType == typeof(Volume))
            { return GetVolumeDisplayUnit(settings); }
            else if (unitsType == typeof(RadioactivityConcentration))
            { return GetRadioactivityConcentrationDisplayUnit(settings); }
            else
            {
                throw new NotSupportedException($"Getting the display unit for units of type '{unitsType?.FullName}' is not supported.");
            }
        }

        public static Unit<Temperature> GetTemperatureDisplayUnit(this IDisplayUnitSettings settings)
        {
            // Names are compared with a case-sensitive ==, so a null, unknown or differently cased
            // setting falls back to the default; the new instance is created only on that
            // fallback.
            return Temperature.Units.FirstOrDefault(m => m.Name == settings.TemperatureUnit)
                ?? new Temperature().DefaultDisplayUnit;
        }

        public static Unit<Dose> GetDoseDisplayUnit(this IDisplayUnitSettings settings)
        {
            // Same pattern as the temperature getter: the stored DoseUnit name is matched against
            // Dose.Units, and Dose's default display unit is used when nothing matches.
            return Dose.Units.FirstOrDefault(m => m.Name == settings.DoseUnit)
                ?? new Dose().DefaultDisplayUnit;
        }

        public static Unit<CountRate> GetCountRateDisplayUnit(this IDisplayUnitSettings settings)
        {
            return CountRate.Units.FirstOrDefault(m => m.Name == settings.CountRateUnit)
                ?? new CountRate().DefaultDisplayUnit;
        }

        public static Unit<DoseRate> GetDoseRateDisplayUnit(this IDisplayUnitSettings settings)
        {
            return DoseRate.Units.FirstOrDefault(m => m.Name == settings.DoseRateUnit)
                ?? new DoseRate().DefaultDisplayUnit;
        }

        public static Unit<ExposureRate> GetExposureRateDisplayUnit(this IDisplayUnitSettings settings)
        {
            return ExposureRate.Units.FirstOrDefault(m => m.Name == settings.ExposureRateUnit)
                ?? new ExposureRate().DefaultDisplayUnit;
        }

        public static Unit<Radioactivity> GetRadioactivityDisplayUnit(this IDisplayUnitSettings settings)
        {
            return Radioactivity.Units.FirstOrDefault(m => m.Name == settings.RadioactivityUnit)
                ?? new Radioactivity().DefaultDisplayUnit;
        }

        public static Unit<RadioactivityConcentration> GetRadioactivityConcentrationDisplayUnit(this IDisplayUnitSettings settings)
        {
            return RadioactivityConcentration.Units.FirstOrDefault(m => m.Name == settings.RadioactivityConcentrationUnit)
                ?? new RadioactivityConcentration().DefaultDisplayUnit;
        }

        public static Unit<FlowRate> GetFlowRateDisplayUnit(this IDisplayUnitSettings settings)
        {
            return FlowRate.Units.FirstOrDefault(m => m.Name == settings.FlowRateUnit)
                ?? new FlowRate().DefaultDisplayUnit;
        }

        public static Unit<Volume> GetVolumeDisplayUnit(this IDisplayUnitSettings settings)
        {
            return Volume.Units.FirstOrDefault(m => m.Name == settings.VolumeUnit)
                ?? new Volume().DefaultDisplayUnit;
        }
    }
}
