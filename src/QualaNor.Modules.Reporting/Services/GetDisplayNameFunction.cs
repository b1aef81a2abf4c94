/*
 * Adds a GetDisplayName report expression function that turns a property path into a localised
 * column heading. When the path has a display unit, the unit's display name is appended in
 * brackets. A path whose name resolves to "Value" with a unit named "U" yields "Value (U)". Lookup
 * failures return the exception message as the heading text.
 */
using System;
using System.Resources;
using DevExpress.Data;
using DevExpress.XtraReports.Expressions;
using QualaNor.Modules.Reporting.Extensions;
using QualaNor.SensorTypes.Units;
using Sylenix;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.DbModels.Resources;

namespace QualaNor.Modules.Reporting.Services
{
    /// <summary>
    /// Retrieves the display name for a given property path. Optionally appends the unit
    /// <example>GetDisplayName("AlertMeasurement.Value")</example>
    /// </summary>
    public class GetDisplayNameFunction(IServiceScopeFactory serviceScopeFactory)
        : ReportCustomFunctionOperator(serviceScopeFactory)
    {
        public override string FunctionCategory => "Formatting";

        public override string Description =>
            "GetDisplayName(string propertyPath)\r\nGets the display name for a given property path.";

        public override bool IsValidOperandCount(int count)
        {
            return count == 1;
        }

        public override bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return operandCount == 1 &&
                   operandIndex == 0 &&
                   type == typeof(string);
        }

        public override int MaxOperandCount => 1;

        public override int MinOperandCount => 1;

        /// <summary>
        /// A non-string operand gives an empty string. Only the lookups are guarded, so their
        /// errors turn into heading text rather than stopping the report.
        /// </summary>
        public override object Evaluate(params object[] operands)
        {
            var displayName = string.Empty;

            if (operands[0] is string propertyPath)
            {
                try
                {
                    // The unit is resolved first so that the heading and the value column built by
                    // FormatDisplayValue describe the same unit.
                    var displayUnit = this.GetDisplayUnit(propertyPath);
                    var propertyDisplayName = this.GetLocalisedDisplayName(propertyPath);
                    displayName = propertyDisplayName + (displayUnit != null ? " (" + displayUnit.DisplayName + ")" : string.Empty);
                }
                catch (Exception e)
                {
                    displayName = e.Message;
                }
            }

            return displayName;
        }

        public override string Name => "GetDisplayName";

        public override Type ResultType(params Type[] operands)
        {
            return typeof(string);
        }
    }
}
