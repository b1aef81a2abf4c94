/*
 * Adds a LocaliseText report expression function that looks up a resource string by name from a
 * resource type given by its type name. Any failure in resolving the type or reading the resource
 * returns the exception message as the text.
 */
using System;
using System.Resources;
using DevExpress.XtraReports.Expressions;
using QualaNor.Modules.Reporting.Extensions;
using QualaNor.SensorTypes.Units;
using Sylenix;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.DbModels.Resources;

namespace QualaNor.Modules.Reporting.Services
{
    /// <summary>
    /// Gets the localised text for a given resource name from the supplied resource type.
    /// <example>LocaliseText("ResourceName", "ResourceTypeName")</example>
    /// </summary>
    public class LocaliseTextFunction:ReportCustomFunctionOperatorBase
    {
        public override string FunctionCategory => "Formatting";

        public override string Description =>
            "LocaliseText(string name, string resourceType)\r\nGets the localised text for a given resource name.";

        public override bool IsValidOperandCount(int count)
        {
            return count == 2;
        }

        public override bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return operandCount == 2 &&
                   ((operandIndex == 0 && type == typeof(string)) ||
                    (operandIndex == 1 && type == typeof(string)));
        }

        public override int MaxOperandCount => 2;

        public override int MinOperandCount => 2;

        /// <summary>
        /// The type name follows Type.GetType rules, so a type outside the executing assembly and
        /// mscorlib needs an assembly-qualified name. An unresolved name gives null, and the
        /// ResourceManager constructor then throws, so the message becomes the text.
        /// </summary>
        public override object Evaluate(params object[] operands)
        {
            var text = string.Empty;

            try
            {
                var type = Type.GetType((string)operands[1]);

                var resourceManager = new ResourceManager(type);

                // ResourceManager.GetString returns null when the name is absent, so a missing
                // resource yields null rather than an exception message.
                text = resourceManager.GetString((string)operands[0]);
            }
            catch (Exception e)
            {
                text = e.Message;
            }

            return text;
        }

        public override string Name => "LocaliseText";

        public override Type ResultType(params Type[] operands)
        {
            return typeof(string);
        }
    }
}
