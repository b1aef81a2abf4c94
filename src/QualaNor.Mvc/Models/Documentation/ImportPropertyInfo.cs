/*
 * Extends the base property description with database column details for an import property. It
 * finds the property in the data integration SQL model through its reflected type and name.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;

using Sylenix.CS.Attributes;

using Microsoft.EntityFrameworkCore;

using QualaNor.DataIntegration.Database;
using QualaNor.Mvc.Models.Documentation.Abstractions;

namespace QualaNor.Mvc.Models.Documentation;

[JSViewModel]
public class ImportPropertyInfo : ApiPropertyInfo
{
    public ImportPropertyInfo(PropertyInfo propertyInfo) : base(propertyInfo)
    {
        var model = DataIntegrationDbContext.GetSqlModel();
        // The property must belong to an entity mapped in this model, and be mapped there itself.
        // Otherwise the null-forgiving dereferences below throw a NullReferenceException.
        var entityType = model.FindEntityType(propertyInfo.ReflectedType!);
        var property = entityType!.FindProperty(propertyInfo.Name);
        ColumnType = property!.GetColumnType();
        IsIndex = property.IsIndex();
        IsUniqueIndex = property.IsUniqueIndex();
        // This reflects only an explicit DatabaseGenerated attribute on the property, not value
        // generation configured in the model.
        IsGenerated = propertyInfo.GetCustomAttributes<DatabaseGeneratedAttribute>().Any();
    }

    public string ColumnType { get; }

    public bool IsGenerated { get; }

    public bool IsIndex { get; }

    public bool IsUniqueIndex { get; }
}
