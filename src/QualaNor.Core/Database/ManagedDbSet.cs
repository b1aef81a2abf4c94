/*
 * Wraps a context's DbSet so that every query and enumeration runs through a filter expression
 * built once at construction. By default the filter hides entities whose IsDeleted is true, unless
 * the context's IncludeDeleted is set; an optional parent filter is joined to it with And. Attach,
 * Remove, Update, their range forms and every Find result are checked in memory against the
 * compiled filter, and a mismatch throws a SecurityException. Add, AddRange and their async forms
 * pass through unchecked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Observable;
using Sylenix.Observable.Interfaces;
using Sylenix.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using QualaNor.Observable.Models;
using Sylenix.Linq;

namespace QualaNor.Core.Database
{
    public class ManagedDbSet<TContext, TEntity> : DbSet<TEntity>, IManagedDbSet<TEntity>
        where TContext : DbContext, IManagedDbContext
        where TEntity : DbEntity
    {
        private readonly TContext context;
        private readonly DbSet<TEntity> Set;
        /// <summary>
        /// The set with the filter applied; every query member and enumerator below reads from it.
        /// </summary>
        private readonly IQueryable<TEntity> FilteredSet;

        /// <summary>
        /// Public entry point; builds a set with no parent filter.
        /// </summary>
        public ManagedDbSet(TContext context)
            : this(context, context.Set<TEntity>())
        { }

        private ManagedDbSet(TContext context, DbSet<TEntity> set)
            : this(context, context.Set<TEntity>(), null)
        { }

        /// <summary>
        /// Builds the soft-delete filter from the context and joins parentFilter to it with And
        /// when one is given. The same expression backs both FilteredSet and Filter.
        /// </summary>
        protected ManagedDbSet(TContext context, DbSet<TEntity> set, Expression<Func<TEntity, bool>> parentFilter)
        {
            this.context = context;

            var defaultFilter = GetFilter(context);
            if (parentFilter != null)
            {
                defaultFilter = defaultFilter.And(parentFilter);
            }

            Set = set;
            FilteredSet = Set.Where(defaultFilter);
            Filter = defaultFilter;
        }

        public Expression<Func<TEntity, bool>> Filter { get; private set; }

        /// <summary>
        /// Compiled on the first check and reused. Filter is set only in the constructor, so the
        /// cached delegate stays in step with it.
        /// </summary>
        private Func<TEntity, bool> compiledFilter;

        public void ThrowIfEntityDoesNotMatchFilter(TEntity entity)
        {
            // Runs against the entity's in-memory values, not the database. Example: with
            // IncludeDeleted false, an entity whose IsDeleted is true fails the filter and throws.
            var filter = compiledFilter ?? (compiledFilter = Filter.Compile());

            if (!filter(entity))
            {
                throw new SecurityException("You do not have permission to modify entities for this customer/facility.");
            }
        }

        /// <summary>
        /// Throws at the first failing entity, before the range call runs, so that call attaches,
        /// removes or updates none of the range.
        /// </summary>
        public void ThrowIfEntityDoesNotMatchFilter(IEnumerable<TEntity> entities)
        {
            foreach (var entity in entities)
            {
                ThrowIfEntityDoesNotMatchFilter(entity);
            }
        }

        public override LocalView<TEntity> Local => Set.Local;
        /// <summary>
        /// Add and its range and async forms are not checked against the filter.
        /// </summary>
        public override EntityEntry<TEntity> Add(TEntity entity) => Set.Add(entity);
        public override ValueTask<EntityEntry<TEntity>> AddAsync(TEntity entity, CancellationToken cancellationToken = default)
            => Set.AddAsync(entity, cancellationToken);
        public override void AddRange(params TEntity[] entities) => Set.AddRange(entities);
        public override Task AddRangeAsync(params TEntity[] entities) => Set.AddRangeAsync(entities);
        public override Task AddRangeAsync(IEnumerable<TEntity> entities, CancellationToken cancellationToken = default)
            => Set.AddRangeAsync(entities, cancellationToken);

        public override EntityEntry<TEntity> Attach(TEntity entity)
        {
            ThrowIfEntityDoesNotMatchFilter(entity);
            return Set.Attach(entity);
        }

        public override void AttachRange(params TEntity[] entities)
        {
            ThrowIfEntityDoesNotMatchFilter(entities);
            Set.AttachRange(entities);
        }

        public override void AttachRange(IEnumerable<TEntity> entities)
        {
            ThrowIfEntityDoesNotMatchFilter(entities);
            Set.AttachRange(entities);
        }

        /// <summary>
        /// The found entity is checked after lookup. A null result returns without a check.
        /// </summary>
        public override TEntity Find(params object[] keyValues)
        {
            var value = Set.Find(keyValues);
            if (value != null)
                ThrowIfEntityDoesNotMatchFilter(value);
            return value;
        }

        public override async ValueTask<TEntity> FindAsync(params object[] keyValues)
        {
            var value = await Set.FindAsync(keyValues).ConfigureAwait(false);
            if (value != null)
                ThrowIfEntityDoesNotMatchFilter(value);
            return value;
        }

        public override async ValueTask<TEntity> FindAsync(object[] keyValues, CancellationToken cancellationToken)
        {
            var value = await Set.FindAsync(keyValues, cancellationToken).ConfigureAwait(false);
            if (value != null)
                ThrowIfEntityDoesNotMatchFilter(value);
            return value;
        }

        public override EntityEntry<TEntity> Remove(TEntity entity)
        {
            ThrowIfEntityDoesNotMatchFilter(entity);
            return Set.Remove(entity);
        }

        public override void RemoveRange(params TEntity[] entities)
        {
            ThrowIfEntityDoesNotMatchFilter(entities);
            Set.RemoveRange(entities);
        }

        public override void RemoveRange(IEnumerable<TEntity> entities)
        {
            ThrowIfEntityDoesNotMatchFilter(entities);
            Set.RemoveRange(entities);
        }

        public override EntityEntry<TEntity> Update(TEntity entity)
        {
            ThrowIfEntityDoesNotMatchFilter(entity);
            return Set.Update(entity);
        }

        public override void UpdateRange(params TEntity[] entities)
        {
            ThrowIfEntityDoesNotMatchFilter(entities);
            Set.UpdateRange(entities);
        }

        public override void UpdateRange(IEnumerable<TEntity> entities)
        {
            ThrowIfEntityDoesNotMatchFilter(entities);
            Set.UpdateRange(entities);
        }

        /// <summary>
        /// Every query member reads FilteredSet, so LINQ composed on this set always starts from
        /// the filter.
        /// </summary>
        public bool ContainsListCollection => ((System.ComponentModel.IListSource)FilteredSet).ContainsListCollection;
        public Expression Expression => FilteredSet.Expression;
        public Type ElementType => FilteredSet.ElementType;
        public IQueryProvider Provider => FilteredSet.Provider;

        public IList GetList() => ((System.ComponentModel.IListSource)FilteredSet).GetList();
        public IEnumerator GetEnumerator() => ((IEnumerable)FilteredSet).GetEnumerator();
        IEnumerator<TEntity> IEnumerable<TEntity>.GetEnumerator() => FilteredSet.GetEnumerator();

        /// <summary>
        /// Reads IncludeDeleted once, so the filter stays fixed for the lifetime of the set.
        /// </summary>
        private static Expression<Func<TEntity, bool>> GetFilter(TContext context)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

            if (!context.IncludeDeleted)
            {
                // Builds m => !m.IsDeleted by finding DbEntity's IsDeleted getter through
                // reflection, including non-public getters.
                var parameter = Expression.Parameter(typeof(TEntity), "m");
                return Expression.Lambda<Func<TEntity, bool>>(
                    Expression.Not(Expression.Property(parameter, typeof(DbEntity).GetMethod("get_IsDeleted", flags))), parameter);
            }

            // With IncludeDeleted true the filter is m => true, so queries are unfiltered and
            // every entity passes the checks.
            var parameter2 = Expression.Parameter(typeof(TEntity), "m");
            return Expression.Lambda<Func<TEntity, bool>>(
                Expression.Constant(true), parameter2);
        }
        public override IEntityType EntityType => Set.EntityType;
    }
}
