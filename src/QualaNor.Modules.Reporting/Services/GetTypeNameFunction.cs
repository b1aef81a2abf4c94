/*
 * Adds a GetTypeName report expression function that returns the runtime type name of a bound
 * object. Instances from the Castle.Proxies namespace report their base class name, so Entity
 * Framework proxies show the entity's own name. A null operand gives an empty string.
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
    /// Retrieves the type name for a given instance. Unpacks EF proxies where possible.
    /// <example>GetTypeName([instance])</example>
    /// </summary>
    public class GetTypeNameFunction : ReportCustomFunctionOperatorBase
    {
        /// <summary>
        /// Namespace that marks runtime-generated proxy types; matching is by exact namespace
        /// equality.
        /// </summary>
        private const string DYANAMICPROXY_NAMESPACE = "Castle.Proxies";

        public override string FunctionCategory => "Formatting";

        public override string Description =>
            "GetTypeName(object instance)\r\nGets the type name for a given object instance.";

        public override bool IsValidOperandCount(int count)
        {
            return count == 1;
        }

        /// <summary>
        /// Any operand type is accepted, because the function only inspects the runtime type.
        /// </summary>
        public override bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            return operandCount == 1;
        }

        public override int MaxOperandCount => 1;

        public override int MinOperandCount => 1;

        public override object Evaluate(params object[] operands)
        {
            var typeName = string.Empty;

            try
            {
                var type = operands[0]?.GetType();
                if (type != null)
                {
                    if (type.Namespace == DYANAMICPROXY_NAMESPACE)
                    {
                        // A proxy derived from entity T reports T's name rather than the generated
                        // proxy class name.
                        typeName = type.BaseType.Name; //This is an EF proxy
                    }
                    else
                    {
                        typeName = type.Name;
                    }
                }
            }
            catch (Exception e)
            {
                typeName = e.Message;
            }

            return typeName;
        }

        public override string Name => "GetTypeName";

        public override Type ResultType(params Type[] operands)
        {
            return typeof(string);
        }
    }
}
