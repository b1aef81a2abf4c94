/*
 * Adds a GetTimeZoneName report expression function that resolves a time zone id string through
 * GetTimeZoneInfoOrDefault and returns the Id of the TimeZoneInfo it gets back. A non-string
 * operand yields null.
 */
using System;
using System.Resources;
using DevExpress.XtraReports.Expressions;
using QualaNor.Modules.Reporting.Extensions;
using DevExpress.Data;
using QualaNor.SensorTypes.Units;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.DbModels.Resources;
using QualaNor.Core.Extensions;

namespace QualaNor.Modules.Reporting.Services
{
    /// <summary>
    /// Gets the correct timezone name for the supplied TimeZoneId. 
    /// <example>GetTimeZoneName("Local Time Zone properties"</example>
    /// </summary>
    public class GetTimeZoneNameFunction:ReportCustomFunctionOperatorBase
    {
        public override string FunctionCategory => "Date/Time";

        public override string Description =>
        "GetTimeZoneName(string timeZoneId)\rGets the name of the supplied timezoneid.";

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
        /// No exception handling here: anything thrown while resolving the time zone propagates to
        /// the report engine.
        /// </summary>
        public override object Evaluate(params object[] operands)
        {
            object? timeZoneName = null;

            if (operands[0] is string timeZoneId)
            {
                var timeZoneInfo = timeZoneId.GetTimeZoneInfoOrDefault();
                // The result is the resolved zone's Id, not its display name. If the extension
                // falls back to a default zone, that zone's Id is returned.
                timeZoneName = timeZoneInfo.Id;
            }

            return timeZoneName;
        }

        public override string Name => "GetTimeZoneName";

        public override Type ResultType(params Type[] operands)
        {
            return typeof(string);
        }
    }
}
