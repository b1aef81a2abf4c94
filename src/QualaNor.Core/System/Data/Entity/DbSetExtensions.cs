using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Sylenix.Linq;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Observable.Models;

namespace System.Data.Entity;

public static class DbSetExtensions
{
    /// <summary>
    /// Removes all entities from a database table that match the optional LINQ expression. Note that the changes are not committed to the database until the DbContext SaveChanges method is called.
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    /// <param name="dbSet"></param>
    /// <param name="predicate"></param>
    public static void RemoveAll<TEntity>(this DbSet<TEntity> dbSet, Expression<Func<TEntity, bool>> predicate = null)
        where TEntity : class
    {
        // A null predicate removes every row of the table. RemoveRange runs the query, so matching
        // rows are loaded and marked Deleted.
        IQueryable<TEntity> listToRemove = predicate == null ? dbSet : dbSet.Where(predicate);
        dbSet.RemoveRange(listToRemove);
    }

    public static DbSet<TEntity> LazyLoad<TEntity, TProperty>(this DbSet<TEntity> dbSet, params Expression<Func<TEntity, TProperty>>[] navigationPropertyPaths) 
        where TEntity : DbEntity
    {
        return new LazyLoadDbSet<TEntity, TProperty>(dbSet, navigationPropertyPaths);
    }

    /// <summary>
    /// Unifies the results between the db set and the local changes by evaluating the linq expression on both and unifying the local changes by ID.
    /// </summary>
    public static IReadOnlyCollection<TEntity> IncludeLocals<TEntity>(this DbSet<TEntity> dbSet)
        where TEntity : DbEntity
    {
        return dbSet.IncludeLocals(query => query);
    }

    /// <summary>
    /// Unifies the results between the db set and the local changes by evaluating the linq expression on both and unifying the local changes by ID.
    /// </summary>
    public static IReadOnlyCollection<TEntity> IncludeLocals<TEntity>(this DbSet<TEntity> dbSet, Func<IQueryable<TEntity>, IQueryable<TEntity>> func)
        where TEntity : DbEntity
    {
        // The query runs once on the database and again over the merged list, so local entities
        // pass the same filter and ordering.
        var dbResult = func(dbSet).ToList();

        foreach (var localEntity in dbSet.Local)
        {
            // The tracked local instance replaces the database copy with the same ID, so unsaved
            // edits win. Local entities without a database row are appended.
            if (dbResult.Any(m => m.ID == localEntity.ID, out var existingItem))
            {
                var index = dbResult.IndexOf(existingItem);
                dbResult[index] = localEntity;
            }
            else
            {
                dbResult.Add(localEntity);
            }
        }

        // Re-applying func here means operators such as Take or OrderBy act on the merged list.
        var finalResult = func(dbResult.AsQueryable()).ToArray();

        return finalResult;
    }

    /// <summary>
    /// Remarks: This will mark as deleted all items from the source collection that do not exist in 
    /// the updated collection, update the existing items based on IDs for the 
    /// old and updated collection and add the new items to the source collection.
    /// </summary>
    /// <typeparam name="TEntity"></typeparam>
    /// <param name="dbSet"></param>
    /// <param name="sourceCollection">The old collection</param>
    /// <param name="updateCollection">The new collection</param>
    public static void UpdateCollection<TEntity>(this DbSet<TEntity> dbSet, ICollection<TEntity> sourceCollection, ICollection<TEntity> updateCollection, Action<TEntity, TEntity> updateAction)
        where TEntity : DbEntity
    {
        // Pairs old and new items by ID, with null on the missing side. ToArray fixes the pairs
        // before sourceCollection is modified below.
        var joinResults = sourceCollection.FullOuterJoin(updateCollection, m => m.ID, m => m.ID, (m, n) => new { OldItem = m, NewItem = n }).ToArray();

        // Items already soft deleted are skipped so their DateDeleted is kept.
        foreach (var deleteItem in joinResults.Where(m => m.NewItem == null && m.OldItem.IsDeleted == false))
        {
            deleteItem.OldItem.IsDeleted = true;
            deleteItem.OldItem.DateDeleted = DateTime.UtcNow;
        }
        foreach (var updateItem in joinResults.Where(m => m.OldItem != null && m.NewItem != null))
        {
            updateAction(updateItem.OldItem, updateItem.NewItem);
        }
        // New items are only added to sourceCollection. The dbSet itself is not used.
        foreach (var addItem in joinResults.Where(m => m.OldItem == null))
        {
            sourceCollection.Add(addItem.NewItem);
        }
    }
}
