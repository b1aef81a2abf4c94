/*
 * Orders the syncable entity types of the core database model by dependency, reading the model
 * through a context built with AuthContext.NoAccess. Only root types, those with no base type,
 * whose CLR type is ISyncableEntity are kept. OrderByDependency decides the order.
 */
using System;
using System.Linq;
using Sylenix;
using Sylenix.Observable.Interfaces;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync.Extensions;

namespace QualaNor.Core.NewSyncConcept;

public static class SyncDependencyOrderManager
{
    public static IOrderedEnumerable<Microsoft.EntityFrameworkCore.Metadata.IEntityType> GetOrderedEntityTypes()
    {
        using (var coreDbContext = new CoreDbContext(AuthContext.NoAccess))
        {
            var syncDependencies =
                coreDbContext.Model
                    .GetEntityTypes()
                    .Where(e => e.BaseType == null) //=> No base types
                    .Where(m => m.ClrType.Is<ISyncableEntity>()) //Ensure that it will be synced
                    .OrderByDependency();

            return syncDependencies;
        }
    }

    public static IOrderedEnumerable<Type> GetOrderedClrTypes()
    {
        var tableDependencies = GetOrderedEntityTypes();
        // OrderBy with a constant key is a stable sort, so this keeps the dependency order
        // unchanged while still returning an IOrderedEnumerable.
        var result = tableDependencies.Select(m => m.ClrType).OrderBy(m => 0);

        return result;
    }
}
