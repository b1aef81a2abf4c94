/*
 * Adds a FormatDisplayValue report expression function that turns a bound value into display text
 * for a property path. Enum values use their display string. Other values get a display unit and
 * format string looked up from the path. Numeric values are converted from storage units into that
 * unit before formatting. Failures are returned as the exception message, so they show up as text
 * in the report.
 */
using System;
using System.Resources;
using DevExpress.XtraReports.Expressions;
using QualaNor.Modules.Reporting.Extensions;
using DevExpress.Data;
using QualaNor.SensorTypes.Units;
using Sylenix;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.DbModels.Resources;
using QualaNor.Core.Extensions;

namespace QualaNor.Modules.Reporting.Services
{
    /// <summary>
    /// Evaluates the supplied property value and formats with the correct units. 
    /// <example>FormatDisplayValue([AlertMeasurement.Value], "AlertMeasurement.Value")</example>
    /// </summary>
    public class FormatDisplayValueFunction(IServiceScopeFactory serviceScopeFactory)
        : ReportCustomFunctionOperator(serviceScopeFactory)
    {
        public override string FunctionCategory => "Formatting";

        public override string Description =>
            "FormatDisplayValue(object value, string propertyPath)\r\nFormats the display value for a given property path";

        public override bool IsValidOperandCount(int count)
        {
            return count == 2;
        }

        /// <summary>
        /// The first operand may be of any type; only the property path must be a string.
        /// </summary>
        public override bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return operandCount == 2 &&
                   (operandIndex == 0 ||
                    operandIndex == 1 && type == typeof(string));
        }

        public override int MaxOperandCount => 2;

        public override int MinOperandCount => 2;

        /// <summary>
        /// A null value or a non-string path yields an empty string rather than an error.
        /// </summary>
        public override object Evaluate(params object[] operands)
        {
            var displayValue = string.Empty;

            if (operands[0] is { } value)
            {
                if (operands[1] is string propertyPath)
                {
                    try
                    {
                        if (value is Enum enumValue)
                        {
                            displayValue = enumValue.ToDisplayString();
                        }
                        else
                        {
                            // The unit may be null, and the format string is built for it. When
                            // there is no unit, the number is formatted as stored.
                            var displayUnit = this.GetDisplayUnit(propertyPath);
                            var formatString = this.GetDisplayFormatString(propertyPath, displayUnit);
                            if (GetValue(value) is { } valueCrossUnit)
                            {
                                // For example, with a unit present, a stored 2.0 is passed through
                                // FromStorageUnit before formatting. With no unit, 2.0 is
                                // formatted unchanged.
                                var displayUnitValue = displayUnit?.FromStorageUnit(valueCrossUnit) ?? valueCrossUnit;
                                displayValue = string.Format(formatString, displayUnitValue);
                            }
                            else
                            {
                                // Values that cannot be read as a double, such as non-numeric
                                // text, are formatted raw with the same format string.
                                displayValue = string.Format(formatString, value);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        displayValue = e.Message;
                    }
                }
            }

            return displayValue;
        }

        /// <summary>
        /// Doubles pass straight through. Any other value is converted to text and parsed with the
        /// current culture: int 5 gives "5" and then 5.0, while "abc" gives null.
        /// </summary>
        private static double? GetValue(object value)
        {
            switch (value)
            {
                case double doubleValue:
                    return doubleValue;
                case not null when double.TryParse(Convert.ToString(value), out var doubleFromStringValue):
                    return doubleFromStringValue;
                default:
                    return null;
            }
        }


        public override string Name => "FormatDisplayValue";

        public override Type ResultType(params Type[] operands)
        {
            return typeof(string);
        }
    }
}
