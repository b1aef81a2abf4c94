/*
 * Turns a public method on a derived class into a DevExpress ObjectDataSource. BuildDataSource
 * finds the method named by QueryMethodName through reflection, points the data source at the
 * derived type and that method, and adds one parameter for each method argument.
 */
using System.Linq;
using System.Reflection;

using Sylenix.Mvc.Antipattern;

using DevExpress.DataAccess;

namespace QualaNor.Modules.Reporting.DataSources.Abstractions;

using DevExpress.DataAccess.ObjectBinding;

using Microsoft.Extensions.DependencyInjection;

public abstract class ReportDataSourceBuilder
{
    public abstract string DataSourceDisplayName { get; }

    protected abstract string QueryMethodName { get; }

    protected IServiceScopeFactory ServiceScopeFactory => CallContextServiceLocator.Locator.ServiceProvider.GetRequiredService<IServiceScopeFactory>();

    public ObjectDataSource BuildDataSource()
    {
        var reportType = GetType();
        // GetMethod matches public methods only and throws if the name is overloaded; an unknown
        // name yields null, which fails on the next line.
        var method = reportType.GetMethod(QueryMethodName);
        var parameters = method.GetParameters().Select(CreateParameter);
        var dataSource = new ObjectDataSource {
            Name = DataSourceDisplayName,
            DataSource = reportType,
            Constructor = ObjectConstructorInfo.Default,
            DataMember = method.Name
        };
        dataSource.BeginUpdate();
        dataSource.Parameters.AddRange(parameters);
        dataSource.EndUpdate();
        return dataSource;
    }

    static Parameter CreateParameter(ParameterInfo parameterInfo)
    {
        Type parameterType = Nullable.GetUnderlyingType(parameterInfo.ParameterType) ?? parameterInfo.ParameterType;
        // Nullable types are unwrapped first, so a bool? argument IsEnabled is bound to
        // [Parameters.IsEnabled] typed as Boolean.
        Expression defaultValueBinding = new ("[Parameters." + parameterInfo.Name + "]", parameterType);
        return new (parameterInfo.Name, typeof(Expression), defaultValueBinding);
    }
}
