/*
 * Provides authorized POST endpoints that read and soft-delete one entity type from a context,
 * passing read results to a getter that also subscribes the caller. Each action finds the
 * context's set for the entity type by reflection, builds its query and runs inside
 * ApiResponseBuilder.Create. Reading by ID turns on the context's IncludeDeleted flag for the
 * lookup. Reading many combines the caller's predicate with the set's own filter and any query
 * filters registered on it.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Linq.Expressions;
using Sylenix.Mvc.Builders;
using Sylenix.Observable;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Observable.Models;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Z.EntityFramework.Plus;

namespace Sylenix.SignalR.MvcServer.Controllers
{
    [Authorize]
    public abstract class ApiController<TContext, TEntity>
        : Controller
        where TContext : IObservableDbContext, IManagedDbContext
        where TEntity : DbEntity
    {
        /// <summary>
        /// Every action uses this context; GetOne changes its IncludeDeleted flag while a lookup
        /// runs.
        /// </summary>
        protected readonly TContext db;

        protected ApiController(TContext dbContext)
        {
            this.db = dbContext;
        }

        [HttpPost]
        public virtual ApiResponse<ObservableResponse<TEntity>> GetMany(
            ApiObservableGetter getter)
        {
            return GetManyWhere(getter, null);
        }

        [HttpPost]
        public virtual ApiResponse<ObservableResponse<TEntity>> GetOne(
            ApiObservableGetter getter)
        {
            // Passing null as the second argument selects the protected overload with no include.
            return GetOne(getter, null);
        }

        protected virtual ApiResponse<ObservableResponse<TEntity>> GetOne(
            ApiObservableGetter getter,
            Func<IQueryable<TEntity>, IQueryable<TEntity>> include = null)
        {
            return ApiResponseBuilder
                .Create(
                    () =>
                    {
                        try
                        {
                            // Lets the ID lookup find soft-deleted rows; the finally block
                            // restores the flag even if the lookup throws.
                            db.IncludeDeleted = true;

                            var prop = GetDbSetProperty();

                            var response = getter
                                .GetResponseAndSubscribe(
                                    db,
                                    prop,
                                    m => m.ID == getter.EntityId,
                                    include: include);

                            return response;
                        }
                        finally
                        {
                            db.IncludeDeleted = false;
                        }
                    });
        }

        [HttpPost]
        public virtual ApiResponse Remove(Guid id)
        {
            return ApiResponseBuilder
                .Create(() =>
                {
                    var prop = GetDbSetProperty();

                    // First throws when no row has the ID, so an unknown ID never reaches
                    // SaveChanges.
                    var item = ((IQueryable<TEntity>)prop.GetValue(db))
                        .First(m => m.ID == id);

                    RemoveItem(item);

                    db.SaveChanges();
                });
        }

        public virtual ApiResponse<ObservableResponse<TEntity>> GetManyWhere(
            ApiObservableGetter getter,
            Expression<Func<TEntity, bool>> predicate)
        {
            return ApiResponseBuilder
                .Create(() =>
                {
                    var prop = GetDbSetProperty();

                    Expression<Func<TEntity, bool>> filter = predicate;

                    var dbSet = prop.GetValue(db);

                    // Only sets that implement IManagedDbSet add their own filter, which is ANDed
                    // after the caller's predicate.
                    if (dbSet is IManagedDbSet<TEntity> managedDbSet)
                    {
                        filter = filter == null
                            ? managedDbSet.Filter
                            : filter.And(managedDbSet.Filter);
                    }

                    var filterQueryable = QueryFilterManager.GetFilterQueryable((IQueryable)dbSet);

                    if (filterQueryable != null && filterQueryable.Filters.Count > 0)
                    {
                        var dbSetFilter = filterQueryable.Filters
                                .Select(queryFilter =>
                                {
                                    // Applying a registered filter to an empty queryable yields a
                                    // method call whose lambda argument is wrapped in a Quote
                                    // node, and the lambda is taken from that node; this expects
                                    // each filter to be a single call that takes one such lambda.
                                    var expression = ((Func<IQueryable<TEntity>, IQueryable<TEntity>>)queryFilter.GetFilter()).Invoke(Enumerable.Empty<TEntity>().AsQueryable()).Expression;

                                    var methodCallExpression = (MethodCallExpression)expression;

                                    var lambdaExpression = methodCallExpression.Arguments
                                        .FirstOrDefault(x => x.Type.GetTypeInfo().IsSubclassOf(typeof(Expression)));
                                    return (lambdaExpression as UnaryExpression).Operand as Expression<Func<TEntity, bool>>;
                                });

                        // The extracted predicates are ANDed together, then ANDed with any filter
                        // built so far.
                        filter = filter == null
                            ? dbSetFilter.And()
                            : filter.And(dbSetFilter.And());
                    }

                    var response = getter.GetResponseAndSubscribe(db, prop, filter);

                    return response;
                });
        }

        /// <summary>
        /// The row is kept, flagged as deleted, with the UTC time of removal; override to change
        /// what removal does.
        /// </summary>
        protected virtual void RemoveItem(TEntity entity)
        {
            entity.IsDeleted = true;
            entity.DateDeleted = DateTime.UtcNow;
        }

        private PropertyInfo GetDbSetProperty()
        {
            // Throws if no property's type is assignable to IQueryable<TEntity>; if several match,
            // the first that GetProperties returns is used.
            var property = typeof(TContext).GetProperties()
                .First(m => typeof(IQueryable<TEntity>).IsAssignableFrom(m.PropertyType));

            return property;
        }
    }
}
