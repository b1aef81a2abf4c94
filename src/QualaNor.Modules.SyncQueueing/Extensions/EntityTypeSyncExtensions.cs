using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;

namespace QualaNor.Core.Sync.Extensions;

/// <summary>
/// Foreign-key questions the sync queue asks about an entity type.
/// </summary>
public static class EntityTypeSyncExtensions
{
    /// <summary>
    /// The foreign keys of the type, its own and those it inherits.
    /// </summary>
    public static IEnumerable<IForeignKey> GetAllForeignKeys(this IEntityType entityType)
        => entityType?.GetForeignKeys() ?? Enumerable.Empty<IForeignKey>();

    /// <summary>
    /// True when a type of the hierarchy has a foreign key to the hierarchy itself (e.g. a zone's
    /// parent zone), so its rows must be ordered parent first.
    /// </summary>
    public static bool IsSelfReferencing(this IEntityType entityType)
    {
        var root = entityType.GetRootType();
        return root.GetDerivedTypesInclusive()
            .SelectMany(m => m.GetDeclaredForeignKeys())
            .Any(m => m.PrincipalEntityType.GetRootType() == root);
    }
}
