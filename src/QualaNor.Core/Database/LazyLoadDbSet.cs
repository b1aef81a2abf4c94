/*
 * Wraps an existing DbSet and passes every add, attach, find, remove and update straight to it
 * without any check. Queries and enumeration go through a queryable rebuilt on each use, which
 * calls Include once for each navigation path given to the constructor. As a result, LINQ composed
 * on this set loads those navigations with the entities. The filter comes from the wrapped set
 * when that set is itself managed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Observable.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using QualaNor.Observable.Models;

namespace QualaNor.Core.Database
{
    /// <summary>
    /// All paths share one TProperty, so every navigation passed to a single instance must have
    /// that property type.
    /// </summary>
    public class LazyLoadDbSet<TEntity, TProperty> : DbSet<TEntity>, IManagedDbSet<TEntity> where TEntity : DbEntity
    {
        private readonly DbSet<TEntity> Set;
        /// <summary>
        /// Applied in array order on each query; an empty array leaves queries as plain queries on
        /// the wrapped set.
        /// </summary>
        private readonly Expression<Func<TEntity, TProperty>>[] navigationPropertyPaths;

        public LazyLoadDbSet(DbSet<TEntity> dbSet, params Expression<Func<TEntity, TProperty>>[] navigationPropertyPaths)
        {
            Set = dbSet;
            this.navigationPropertyPaths = navigationPropertyPaths;
        }
        public override LocalView<TEntity> Local => Set.Local;
        public override EntityEntry<TEntity> Add(TEntity entity) => Set.Add(entity);
        public override ValueTask<EntityEntry<TEntity>> AddAsync(TEntity entity, CancellationToken cancellationToken = default)
            => Set.AddAsync(entity, cancellationToken);
        public override void AddRange(params TEntity[] entities) => Set.AddRange(entities);
        public override Task AddRangeAsync(params TEntity[] entities) => Set.AddRangeAsync(entities);
        public override Task AddRangeAsync(IEnumerable<TEntity> entities, CancellationToken cancellationToken = default)
            => Set.AddRangeAsync(entities, cancellationToken);
        public override EntityEntry<TEntity> Attach(TEntity entity) => Set.Attach(entity);
        public override void AttachRange(params TEntity[] entities) => Set.AttachRange(entities);
        public override void AttachRange(IEnumerable<TEntity> entities) => Set.AttachRange(entities);
        /// <summary>
        /// Find and both FindAsync overloads skip the Include chain and return whatever the wrapped
        /// set returns.
        /// </summary>
        public override TEntity Find(params object[] keyValues)
        {
            var value = Set.Find(keyValues);
            return value;
        }

        public override async ValueTask<TEntity> FindAsync(params object[] keyValues)
        {
            var value = await Set.FindAsync(keyValues).ConfigureAwait(false);
            return value;
        }

        public override async ValueTask<TEntity> FindAsync(object[] keyValues, CancellationToken cancellationToken)
        {
            var value = await Set.FindAsync(keyValues, cancellationToken).ConfigureAwait(false);
            return value;
        }
        public override EntityEntry<TEntity> Remove(TEntity entity) => Set.Remove(entity);
        public override void RemoveRange(params TEntity[] entities) => Set.RemoveRange(entities);
        public override void RemoveRange(IEnumerable<TEntity> entities) => Set.RemoveRange(entities);
        public override EntityEntry<TEntity> Update(TEntity entity) => Set.Update(entity);
        public override void UpdateRange(params TEntity[] entities) => Set.UpdateRange(entities);
        public override void UpdateRange(IEnumerable<TEntity> entities) => Set.UpdateRange(entities);

        /// <summary>
        /// Rebuilt on every access: it starts from the wrapped set and adds one Include per path.
        /// Example: paths a and b give Set.Include(a).Include(b).
        /// </summary>
        private IQueryable<TEntity> Queryable
        {
            get
            {
                IQueryable<TEntity> queryable = Set;
                foreach (var navigationPropertyPath in navigationPropertyPaths)
                {
                    queryable = queryable.Include(navigationPropertyPath);
                }
                return queryable;
            }
        }
        /// <summary>
        /// Expression, ElementType and Provider each come from a freshly built Queryable, so LINQ
        /// operators composed on this set keep the Includes.
        /// </summary>
        public Expression Expression => Queryable.Expression;

        public Type ElementType => Queryable.ElementType;

        public IQueryProvider Provider => Queryable.Provider;

        /// <summary>
        /// Both enumerators run the query with all Includes applied.
        /// </summary>
        public IEnumerator GetEnumerator() => Queryable.GetEnumerator();

        IEnumerator<TEntity> IEnumerable<TEntity>.GetEnumerator() => Queryable.GetEnumerator();

        /// <summary>
        /// Data-binding members go to the included queryable through its IListSource interface.
        /// </summary>
        public IList GetList() => ((System.ComponentModel.IListSource)Queryable).GetList();
        public bool ContainsListCollection => ((System.ComponentModel.IListSource)Queryable).ContainsListCollection;

        /// <summary>
        /// Only a wrapped set that is itself an IManagedDbSet supplies a filter; a plain DbSet
        /// gives null.
        /// </summary>
        public Expression<Func<TEntity, bool>> Filter => (Set as IManagedDbSet<TEntity>)?.Filter;
        public override IEntityType EntityType => Set.EntityType;
    }
}
