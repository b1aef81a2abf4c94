/*
 * Finds a tracked entry by ID, returning the first entry whose entity is a DbEntity with the same
 * ID as the given entity, or null if none matches.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using QualaNor.Observable.Models;

namespace QualaNor.Core.Extensions;

public static class EntityEntryExtensions
{
    public static EntityEntry? FindEntry(this IReadOnlyCollection<EntityEntry> entityEntries, DbEntity entity)
    {
        var foundEntry = entityEntries.FirstOrDefault(m => (m.Entity as DbEntity)?.ID == entity.ID);
        return foundEntry;
    }
}
