/*
 * Formats a value for display in a unit, optionally followed by the unit's display name.
 */
using Sylenix.Linq;

namespace QualaNor.SensorTypes.Units
{
    public static partial class UnitExtensions
    {
        public static string ToDisplayValue(this Unit unit, object value, bool appendUnits,
            int? precision = null)
        {
            // Builds a format string from a count of zeros: precision 2 joins two zeros into
            // "0.00", while precision 0 gives "0." with no decimal places; a negative precision
            // throws.
            string safePrecisionRegex = "0." + new int[(precision ?? unit.Precision)].StringJoin("");
            // Only doubles are converted out of the storage unit and rounded; any other value is
            // shown through its own ToString.
            var displayValue = value is double dblValue
                ? unit.FromStorageUnit(dblValue).ToString(safePrecisionRegex)
                : value.ToString();

            return appendUnits ? $"{displayValue} {unit.DisplayName}" : $"{displayValue}";
        }
    }
}
