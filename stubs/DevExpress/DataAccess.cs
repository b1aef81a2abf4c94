// Stand-in for DevExpress data access: the data source descriptions the reporting module builds (EF and object data sources, their parameters) and the trusted-type list.
using System;
using System.Collections.Generic;
using System.Reflection;
using DevExpress.Data.Entity;

namespace DevExpress.Utils
{
    /// <summary>Types and assemblies that report layouts may name when they are loaded.</summary>
    public static class DeserializationSettings
    {
        private static readonly HashSet<Assembly> trustedAssemblies = new();
        private static readonly HashSet<Type> trustedClasses = new();

        public static void RegisterTrustedAssembly(Assembly assembly)
        {
            lock (trustedAssemblies) trustedAssemblies.Add(assembly);
        }

        public static void RegisterTrustedClass(Type type)
        {
            lock (trustedClasses) trustedClasses.Add(type);
        }

        public static bool IsTrusted(Type type)
        {
            lock (trustedAssemblies) lock (trustedClasses)
                return trustedClasses.Contains(type) || trustedAssemblies.Contains(type.Assembly);
        }
    }
}

namespace DevExpress.Data.Entity
{
    public interface IEFContextProvider
    {
        object GetContext(string connectionName, Type contextType);
    }

    public interface IConnectionStringInfo
    {
        string Name { get; }
    }

    public interface IConnectionStringsProvider
    {
        IConnectionStringInfo[] GetConnections();
        string GetConnectionString(string connectionStringName);
        IConnectionStringInfo GetConnectionStringInfo(string connectionStringName);
    }
}

namespace DevExpress.DataAccess
{
    /// <summary>An expression string with the type it yields, e.g. "[Parameters.RoleId]".</summary>
    public class Expression
    {
        public Expression(string expressionString, Type resultType)
        {
            ExpressionString = expressionString;
            ResultType = resultType;
        }

        public string ExpressionString { get; set; }
        public Type ResultType { get; set; }
    }
}

namespace DevExpress.DataAccess.Web
{
    public interface IEFContextProviderFactory
    {
        IEFContextProvider Create();
    }
}

namespace DevExpress.DataAccess.EntityFramework
{
    public class EFConnectionParameters
    {
        /// <summary>The DbContext type.</summary>
        public Type Source { get; set; }
    }

    public class EFConnection
    {
        public IEFContextProvider EFContextProvider { get; set; }
    }

    public class EFDataSource
    {
        public string Name { get; set; }
        public EFConnectionParameters ConnectionParameters { get; set; }
        public EFConnection Connection { get; } = new();
    }
}

namespace DevExpress.DataAccess.ObjectBinding
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HighlightedClassAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
    public sealed class HighlightedMemberAttribute : Attribute { }

    public class ObjectConstructorInfo
    {
        /// <summary>The parameterless constructor.</summary>
        public static ObjectConstructorInfo Default { get; } = new();
    }

    public class Parameter
    {
        public Parameter() { }

        public Parameter(string name, Type type, object value)
        {
            Name = name;
            Type = type;
            Value = value;
        }

        public string Name { get; set; }
        public Type Type { get; set; }
        public object Value { get; set; }
    }

    public class ObjectDataSource
    {
        private int updateLevel;

        public string Name { get; set; }
        /// <summary>The type (or instance) whose DataMember method yields the data.</summary>
        public object DataSource { get; set; }
        public ObjectConstructorInfo Constructor { get; set; }
        public string DataMember { get; set; }
        public List<Parameter> Parameters { get; } = new();
        public bool IsUpdating => updateLevel > 0;

        public void BeginUpdate() => updateLevel++;

        public void EndUpdate()
        {
            if (updateLevel > 0) updateLevel--;
        }
    }
}
