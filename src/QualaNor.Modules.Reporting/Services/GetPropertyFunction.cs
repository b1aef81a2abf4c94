/*
 * Adds a GetProperty report expression function that reads a named property from any object by
 * reflection. Any failure, including a missing property, yields null rather than an error. This
 * lets report expressions probe objects whose type varies from row to row.
 */
using System;
using System.Resources;
using DevExpress.XtraReports.Expressions;
using QualaNor.Modules.Reporting.Extensions;
using DevExpress.Data;
using QualaNor.SensorTypes.Units;
using System.Linq;
using Sylenix;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.DbModels.Resources;
using QualaNor.Core.Extensions;

namespace QualaNor.Modules.Reporting.Services
{
    /// <summary>
    /// Retrieves a property from a given instance.
    /// <example>GetProperty([object], "PropertyName")</example>
    /// </summary>
    public class GetPropertyFunction : ReportCustomFunctionOperatorBase
    {
        public override string FunctionCategory => "Formatting";

        public override string Description =>
            "GetProperty(object source, string propertyName)\r\nnTries to get property from source. Returns null if property doesn't exist";

        public override bool IsValidOperandCount(int count)
        {
            return count == 2;
        }

        /// <summary>
        /// Only the property name must be a string; the source may be any type.
        /// </summary>
        public override bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return operandCount == 2 && (operandIndex == 0 || (operandIndex == 1 && type == typeof(string)));
        }

        public override int MaxOperandCount => 2;

        public override int MinOperandCount => 2;

        /// <summary>
        /// A null source or a non-string name returns null without any reflection being tried.
        /// </summary>
        public override object Evaluate(params object[] operands)
        {
            object? value = null;
            
            if (operands[0] is { } sourceObject)
            {
                if (operands[1] is string propertyName)
                {
                    try
                    {
                        // Type.GetProperty(string) searches public properties only. A missing name
                        // returns null there, and the resulting exception on GetValue is caught
                        // below, so the function returns null.
                        value = sourceObject.GetType().GetProperty(propertyName).GetValue(sourceObject);
                    }
                    catch (Exception)
                    {
                        //suppress exception
                    }
                }
            }

            return value;
        }

        public override string Name => "GetProperty";

        public override Type ResultType(params Type[] operands)
        {
            return typeof(string);
        }
    }
}
