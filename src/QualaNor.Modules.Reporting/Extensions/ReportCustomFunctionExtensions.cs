/*
 * Resolves report property paths to CLR properties and derives each one's display unit, format
 * string and display name. GetPropertyInfo splits a path into a type name and a property name. It
 * looks the type up by name, then under two assembly-qualified namespace templates, and finally
 * among the types exposed by ITypeAccessor. The other three methods all start from that
 * PropertyInfo, and GetDisplayUnit keeps units for ten minutes in a static cache shared by every
 * caller.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Caching;
using Sylenix.Mvc.Antipattern;
using DevExpress.XtraReports.Expressions;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Reporting.DataSources.Abstractions;
using QualaNor.Modules.Reporting.Services;
using QualaNor.SensorTypes.Units;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;

namespace QualaNor.Modules.Reporting.Extensions;

public static class ReportCustomFunctionExtensions
{
    public static PropertyInfo GetPropertyInfo(this ReportCustomFunctionOperatorBase customFunction,
        string propertyPath)
    {
        // Example: "[Company.Name]" is trimmed to "Company.Name" and split into "Company" and
        // "Name".
        var splittedPath = propertyPath.Trim().Trim('[', ']').Split(".");
        var propertyName = splittedPath.LastOrDefault();
        // All segments but the last form the type name, so "A.B.Prop" gives the type name "A.B"
        // and the property name "Prop".
        var typeName = string.Join(".", splittedPath.Take(splittedPath.Length - 1).ToArray());
        
        // Without an assembly name, Type.GetType searches only the calling assembly and the core
        // library, hence the assembly-qualified templates below.
        var type = Type.GetType(typeName);
        
        var namespaces = new[]
        {
            "QualaNor.Core.DbModels.{0},QualaNor.Core",
            "QualaNor.SensorTypes.{0},QualaNor.SensorTypes"
        };
        
		// Once a template resolves, the null check skips the rest, so the first match wins;
		// "Department" is tried as "QualaNor.Core.DbModels.Department,QualaNor.Core" first.
		foreach (var @namespace in namespaces)
        {
			if (type == null)
            {
                type = Type.GetType(string.Format(@namespace, typeName));
            }
        }

		if (type == null)
		{
            // As a last resort the type is matched on its simple Name; SingleOrDefault throws if
            // two listed types share that name, and no match raises InvalidOperationException.
            var typeAccessor = CallContextServiceLocator.Locator.ServiceProvider.GetRequiredService<ITypeAccessor>();
			type = typeAccessor.Types.SingleOrDefault(m => m.Name == typeName) ?? throw new InvalidOperationException($"Unable to find type using the name '{typeName}'.");
		}
        
		// Yields null when the type has no public property of that name; GetDisplayUnit turns that
		// into an exception, while the format and display-name methods carry it on through
		// null-conditional access.
		var property = type.GetProperty(propertyName);
        return property;
    }

    /// <summary>
    /// Being static, the entries are shared across all callers; the key includes the auth context
    /// id, so different users keep separate units for the same property.
    /// </summary>
    private static InMemoryCacheClient<string, Unit> DISPLAY_UNIT_CACHE = new();
    private static readonly TimeSpan DISPLAY_UNIT_CACHE_MAX_AGE = TimeSpan.FromMinutes(10);
    
	public static Unit GetDisplayUnit(this ReportCustomFunctionOperator customFunction, string propertyPath)
    {
        if (string.IsNullOrWhiteSpace(propertyPath))
		{
            throw new ArgumentNullException(nameof(propertyPath));
		}

        var propertyInfo = customFunction.GetPropertyInfo(propertyPath) ?? throw new Org.BouncyCastle.Security.InvalidParameterException($"Unable to find property using the path '{propertyPath}'. Property path must have a valid value.");
        using var scope = customFunction.ServiceScopeFactory.CreateScope();
		var authContext = scope.ServiceProvider.GetService<IAuthContext>();
        // The key joins the auth context id, the reflected type's full name and the property's
        // ToString, such as "System.String Name", with underscores.
        var cacheKey = $"{authContext.Id}_{propertyInfo.ReflectedType?.FullName}_{propertyInfo}";

        // On a hit the factory is skipped; on a miss DisplaySettings resolves the unit, which is
        // stored until ten minutes from now.
        var unit = DISPLAY_UNIT_CACHE.GetOrCreate(
            key: cacheKey,
            factory: (cacheentry) =>
            {
                var unit = DisplaySettings.GetDisplayUnit(propertyInfo, authContext);
                return unit;
            },
            expiresAt: DateTime.UtcNow.Add(DISPLAY_UNIT_CACHE_MAX_AGE));

        return unit;
    }

    /// <summary>
    /// Precedence: the data-annotations format, then the Sylenix format, then the unit
    /// precision; e.g. precision "0.00" gives "{0:0.00}", and with no unit, "{0}".
    /// </summary>
    public static string GetDisplayFormatString(this ReportCustomFunctionOperatorBase customFunction,
        string propertyPath, Unit displayUnit = null)
    {
        var property = customFunction.GetPropertyInfo(propertyPath);
        var format = property?.GetCustomAttribute<System.ComponentModel.DataAnnotations.DisplayFormatAttribute>()?.DataFormatString
                    ?? property?.GetCustomAttribute<Sylenix.CS.Attributes.DisplayFormatAttribute>()?.DataFormatString
                    ?? (displayUnit != null ? $"{{0:{displayUnit.PrecisionFormat}}}" : "{0}");

        return format;
    }
    public static string GetLocalisedDisplayName(this ReportCustomFunctionOperatorBase customFunction,
        string propertyPath)
    {
        var propertyInfo = customFunction.GetPropertyInfo(propertyPath);
        var displayAttr = propertyInfo?.GetCustomAttribute<Sylenix.CS.Attributes.DisplayAttribute>();
        // The display attribute's name is used when present; otherwise the property's own name is
        // used.
        var displayName = displayAttr?.DisplayName  ?? propertyInfo.Name;
        return displayName;
    }
}
