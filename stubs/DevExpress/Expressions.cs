// Stand-in for DevExpress criteria functions: the process-wide registry of custom report functions and their base class; no expression engine.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DevExpress.Data.Filtering;

namespace DevExpress.Data.Filtering
{
    public interface ICustomFunctionOperator
    {
        string Name { get; }
        object Evaluate(params object[] operands);
        Type ResultType(params Type[] operands);
    }

    public abstract class CriteriaOperator
    {
        private static readonly Dictionary<string, ICustomFunctionOperator> customFunctions = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers a function under its name; a function already registered under that name stays.</summary>
        public static bool RegisterCustomFunction(ICustomFunctionOperator customFunction)
        {
            lock (customFunctions) return customFunctions.TryAdd(customFunction.Name, customFunction);
        }

        public static bool UnregisterCustomFunction(string functionName)
        {
            lock (customFunctions) return customFunctions.Remove(functionName);
        }

        public static ICustomFunctionOperator GetCustomFunction(string functionName)
        {
            lock (customFunctions) return customFunctions.TryGetValue(functionName, out var customFunction) ? customFunction : null;
        }
    }
}

namespace DevExpress.Data.Filtering.Helpers
{
    public class ExpressionEvaluator
    {
        public ExpressionEvaluator(PropertyDescriptorCollection descriptors, string expression)
        {
            Descriptors = descriptors;
            Expression = expression;
        }

        public PropertyDescriptorCollection Descriptors { get; }
        public string Expression { get; }

        /// <summary>
        /// This stub always throws, unlike DevExpress, whose evaluator computes the expression for
        /// the given object and reads its fields through the descriptors.
        /// </summary>
        public object Evaluate(object theObject) => throw new NotSupportedException("Report expressions are not evaluated: no report engine is available.");
    }
}

namespace DevExpress.Data.Browsing
{
    public class DataContext
    {
        /// <summary>The properties of the items the data member of the data source lists.</summary>
        public PropertyDescriptorCollection GetItemProperties(object dataSource, string dataMember)
        {
            var itemType = DevExpress.XtraReports.Web.ReportDesigner.Native.Services.DataSourceFieldListService.ResolveItemType(dataSource, dataMember);
            return itemType == null ? PropertyDescriptorCollection.Empty : TypeDescriptor.GetProperties(itemType);
        }
    }
}

namespace DevExpress.XtraReports.Expressions
{
    public abstract class ReportCustomFunctionOperatorBase : ICustomFunctionOperator
    {
        public abstract string Name { get; }
        public abstract string FunctionCategory { get; }
        public abstract string Description { get; }
        public abstract int MinOperandCount { get; }
        public abstract int MaxOperandCount { get; }
        public abstract bool IsValidOperandCount(int count);
        public abstract bool IsValidOperandType(int operandIndex, int operandCount, Type type);
        public abstract object Evaluate(params object[] operands);
        public abstract Type ResultType(params Type[] operands);
    }

    public static class CustomFunctions
    {
        public static void Register(params ICustomFunctionOperator[] customFunctions)
        {
            foreach (var customFunction in customFunctions)
                CriteriaOperator.RegisterCustomFunction(customFunction);
        }
    }
}
