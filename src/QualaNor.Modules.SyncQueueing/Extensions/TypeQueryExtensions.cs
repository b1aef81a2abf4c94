using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Extensions;

namespace QualaNor.Modules.SyncQueueing.Extensions;

public static class TypeQueryExtensions
{
    /// <summary>
    /// All rows of the entity type (its DbSet in the context), typed as T, which the entity type implements.
    /// </summary>
    public static IQueryable<T> GetAll<T>(this Type entityType, DbContext dbContext)
        => (IQueryable<T>)dbContext.Set(entityType);
}
