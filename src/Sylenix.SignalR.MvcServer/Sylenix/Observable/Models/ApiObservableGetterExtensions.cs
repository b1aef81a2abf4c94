/*
 * Builds an ObservableResponse over a DbSet-like property of an observable context, and subscribes
 * the caller's SignalR connection when one is given. The non-generic getter overloads forward with
 * T set to Guid. The expression overloads first turn the expression into a PropertyInfo. All of
 * them end in the last overload, which does the work. Without a connection ID, the result is a
 * plain filtered query with ID Guid.Empty and no subscription. With one, ObservableDbTracker
 * resolves an observable, it becomes the response, and the connection joins the
 * CollectionChangedHub group named by the response ID, so later change notifications reach that
 * client.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Models;
using Sylenix.Linq.Expressions;
using Sylenix.Observable.Interfaces;
using Sylenix.SignalR.MvcServer.Hubs;


namespace Sylenix.Observable.Models
{
    /// <summary>
    /// Extension methods for the APIObservableGetter class.
    /// </summary>
    public static class ApiObservableGetterExtensions
    {
        public static ObservableResponse<TEntity> GetResponseAndSubscribe<TDbContext, TEntity>(this ApiObservableGetter getter, TDbContext context, Expression<Func<TDbContext, IQueryable<TEntity>>> expression, Expression<Func<TEntity, bool>> predicate = null, Func<IQueryable<TEntity>, IQueryable<TEntity>> include = null) where TDbContext : IObservableDbContext where TEntity : class
        {
            return GetResponseAndSubscribe<Guid, TDbContext, TEntity>(getter, context, expression, predicate, include);
        }

        public static ObservableResponse<TEntity> GetResponseAndSubscribe<T, TDbContext, TEntity>(this ApiObservableGetter<T> getter, TDbContext context, Expression<Func<TDbContext, IQueryable<TEntity>>> expression, Expression<Func<TEntity, bool>> predicate = null, Func<IQueryable<TEntity>, IQueryable<TEntity>> include = null) where TDbContext : IObservableDbContext where TEntity : class
        {
            // The PropertyInfo read from the selector is used both to read the set from the
            // context and to resolve the tracked observable.
            PropertyInfo property = expression.GetPropertyInfo();
            var result = GetResponseAndSubscribe<T, TDbContext, TEntity>(getter, context, property, predicate, include);
            return result;
        }

        public static ObservableResponse<TEntity> GetResponseAndSubscribe<TDbContext, TEntity>(this ApiObservableGetter getter, TDbContext context, PropertyInfo property, Expression<Func<TEntity, bool>> predicate = null, Func<IQueryable<TEntity>, IQueryable<TEntity>> include = null) where TDbContext : IObservableDbContext where TEntity : class
        {
            return GetResponseAndSubscribe<Guid, TDbContext, TEntity>(getter, context, property, predicate, include);
        }

        public static ObservableResponse<TEntity> GetResponseAndSubscribe<T, TDbContext, TEntity>(this ApiObservableGetter<T> getter, TDbContext context, PropertyInfo property, Expression<Func<TEntity, bool>> predicate = null, Func<IQueryable<TEntity>, IQueryable<TEntity>> include = null) where TDbContext : IObservableDbContext where TEntity : class
        {
            ObservableResponse<TEntity> response = null;
            // A null or empty connection ID means there is no client to notify, so the query is
            // built directly.
            if (string.IsNullOrEmpty(getter.ConnectionId))
            {
                //make a general response because the query is not subscribable
                //get a queryable from the dbContext
                object observableSet = property.GetValue(context);
                var query = observableSet.AsQueryable<TEntity>();
                //include relevant stuff
                if (include != null)
                {
                    // The include is applied before the predicate, so the filter runs over the
                    // query with its related data already shaped.
                    query = include(query);
                }
                //filter it
                var filteredQuery = predicate != null ? query.Where(predicate) : query;
                //return it
                response = new ObservableResponse<TEntity>(Guid.Empty, filteredQuery);
            }
            else
            {
                // The predicate goes to the tracker, while the include is applied only when the
                // observable is turned into a response.
                var observable = ObservableDbTracker.Resolve(context, property, predicate);
                response = observable.ToObservableResponse(context, include);
                // Blocks until the async Subscribe finishes, so the connection is already in the
                // group when the response is returned. The group name is response.ID as a string.
                CollectionChangedHub.Subscribe(getter.ConnectionId, response.ID, CancellationToken.None).ConfigureAwait(false).GetAwaiter().GetResult();
            }
            return response;
        }
    }
}
