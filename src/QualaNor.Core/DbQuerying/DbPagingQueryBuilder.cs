using Sylenix.CS.Universal.Concurrency;
using Sylenix.Observable.EventArguments;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;

namespace QualaNor.Core.DbQuerying;

/// <summary>
/// Runs a paged query once, or as a live subscription when the request carries a connection id and
/// at least one filter was added.
/// </summary>
public class DbPagingQueryBuilder<TEntity>
{
    private readonly IAuthContext authContext;
    private readonly Func<CoreDbContext, PagingQueryable<TEntity>> queryFunc;
    private readonly IServiceScopeFactory serviceScopeFactory;
    private readonly ICollection<IDbPagingSubscriptionFilter> subscriptionFilters = new ThreadSafeHashSet<IDbPagingSubscriptionFilter>();

    public DbPagingQueryBuilder(Func<CoreDbContext, PagingQueryable<TEntity>> queryFunc, IAuthContext authContext, IServiceScopeFactory serviceScopeFactory)
    {
        this.queryFunc = queryFunc;
        this.authContext = authContext;
        this.serviceScopeFactory = serviceScopeFactory;
    }

    /// <summary>
    ///     Subscribes to updates a database row using one, or many matching conditions against saved changes.
    /// </summary>
    /// <remarks>
    ///     If the database update matches any of the provided filters,
    ///     the the query will be executed in the background, and updates will be sent to the client when the set of results
    ///     changes.
    ///     A query might match a filter, for example, if set of results contains a row that was just updated,
    ///     or removed as a result of the update.
    /// </remarks>
    public DbPagingQueryBuilder<TEntity> Subscribe<TSubscriptionEntity>(params Func<TSubscriptionEntity, object>[] selectors) where TSubscriptionEntity : class
    {
        var filter = new DbPagingSubscriptionFilter<TSubscriptionEntity>(selectors);
        subscriptionFilters.Add(filter);
        return this;
    }

    public async Task<PagingResponse<TEntity>> Execute(CancellationToken cancellationToken)
    {
        using var scope = serviceScopeFactory.CreateAuthScope(authContext);
        var db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();
        // Results are only read and diffed, never saved, so change tracking is off.
        db.ChangeTracker.QueryTrackingBehavior = QueryTrackingBehavior.NoTracking;

        var query = queryFunc(db);
        // Without a connection id there is no client to push to, and without filters nothing would
        // ever trigger a refresh, so a plain one-off query is run instead.
        if (!string.IsNullOrEmpty(query.Request.ConnectionId) && subscriptionFilters.Any())
        {
            var httpContextAccessor = scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>();
            var subscription = new DbPagingResponseSubscription<TEntity>(serviceScopeFactory, httpContextAccessor, queryFunc, authContext, query.Request.ConnectionId);
            foreach (var subscriptionFilter in subscriptionFilters)
            {
                subscription.Subscribe(subscriptionFilter);
            }

            var pagingResponse = await subscription.Execute(cancellationToken).ConfigureAwait(false);
            pagingResponse.Subscription = subscription;
            return pagingResponse;
        }
        else
        {
            var pagingResponse = await query.Execute(cancellationToken).ConfigureAwait(false);
            return pagingResponse;
        }
    }
}
