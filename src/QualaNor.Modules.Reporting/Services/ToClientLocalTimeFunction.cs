/*
 * Adds a ToClientLocalTime function to report expressions that converts a DateTime or
 * DateTimeOffset into a given time zone through the ToTimeZone extension. The operand checks limit
 * it to exactly two operands, the value followed by a time zone ID string, and it declares a
 * string result. Conversion failures are logged, and the exception message is returned as the
 * value, so the error text appears in the report instead of propagating.
 */
using Sylenix.Logging;
using DevExpress.XtraReports.Expressions;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Classes.Extensions;
using System;

namespace QualaNor.Modules.Reporting.Services;

public class ToClientLocalTimeFunction : ReportCustomFunctionOperatorBase
{
    private static ILogger log => LogHelper.GetLogger<ToClientLocalTimeFunction>();

    public override string Name => "ToClientLocalTime";

    public override string FunctionCategory => "Date/Time";

    public override string Description =>
        "ToClientLocalTime(DateTime or DateTimeOffset datetime, string timeZone)\r\n" +
        "Applies the timezone to the supplied datetime.";

    public override bool IsValidOperandCount(int count)
    {
        return count == 2;
    }

    public override int MaxOperandCount => 2;
    public override int MinOperandCount => 2;

    public override Type? ResultType(params Type[] operands)
    {
        return typeof(string);
    }

    public override bool IsValidOperandType(int operandIndex, int operandCount, Type type)
    {
        return operandCount == 2 && (
            (operandIndex == 0 && (type == typeof(DateTime) || type == typeof(DateTimeOffset))) ||
            (operandIndex == 1 && type == typeof(string))
        );
    }

    public override object Evaluate(params object[] operands)
    {
        if (operands.Length != 2)
        {
            throw new ArgumentException($"Invalid number of operands. Expected 2 but got {operands.Length}.");
        }

        // A null or non-string time zone yields null without logging anything.
        if (operands[1] is not string timeZoneId)
        {
            return null;
        }

        // Stays null when the first operand is neither a DateTime nor a DateTimeOffset, including
        // when it is null.
        object result = null;

        if (operands[0] is DateTime dateTime)
        {
            try
            {
                result = dateTime.ToTimeZone(timeZoneId);
            }
            catch (Exception e)
            {
                log.Error(x => x("There was an error converting the DateTime {0} to the time zone {1}. Message displayed on report.", dateTime, timeZoneId), e);
                result = e.Message;
            }
        }
        else if (operands[0] is DateTimeOffset dateTimeOffset)
        {
            try
            {
                // Passes the UTC instant, so 10:00+02:00 arrives as 08:00 with Kind Utc and the
                // original offset is dropped.
                result = dateTimeOffset.UtcDateTime.ToTimeZone(timeZoneId);
            }
            catch (Exception e)
            {
                log.Error(x => x("There was an error converting the DateTimeOffset {0} to the time zone {1}. Message displayed on report.", dateTimeOffset, timeZoneId), e);
                result = e.Message;
            }
        }

        return result;
    }
}
