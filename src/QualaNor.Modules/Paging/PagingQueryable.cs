/*
 * Wraps a query together with the paging request that will run it, and yields one page plus a
 * total count. Select, Distinct and GroupBy each build a new wrapper over the changed query with
 * the same request, and that wrapper starts with an empty callback list. Execute loads the page
 * and then the count. For a rolling filter it also works out an expiry time. It then builds the
 * response and hands it to each registered callback in order before returning it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Linq.Translations;
using QualaNor.Modules.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Modules.Paging;

public class PagingQueryable<TEntity>
{

    private readonly IQueryable<TEntity> query;
    /// <summary>
    /// These callbacks are not carried over to wrappers made by Select, Distinct or GroupBy, so
    /// register them on the wrapper that will actually be executed.
    /// </summary>
    private ICollection<Action<PagingResponse<TEntity>>> executionCallbacks;
    public PagingQueryable(IQueryable<TEntity> queryable, PagingRequest request)
    {
        this.query = queryable;
        this.Request = request;
        executionCallbacks = new List<Action<PagingResponse<TEntity>>>();
    }

    public PagingRequest Request { get; }

    public void RegisterExecutionCallback(Action<PagingResponse<TEntity>> action)
    {
        executionCallbacks.Add(action);
    }

    public PagingQueryable<TResult> Select<TResult>(Expression<Func<TEntity, TResult>> selector)
    {
        var query = this.query.Select(selector);
        var paging = new PagingQueryable<TResult>(query, this.Request);
        return paging;
    }

    public PagingQueryable<TEntity> Distinct()
    {
        var query = this.query.Distinct();
        var paging = new PagingQueryable<TEntity>(query, this.Request);
        return paging;
    }

    public PagingQueryable<IGrouping<TKey, TEntity>> GroupBy<TKey>(Expression<Func<TEntity, TKey>> keySelector)
    {
        var query = this.query.GroupBy(keySelector);
        var paging = new PagingQueryable<IGrouping<TKey, TEntity>>(query, this.Request);
        return paging;
    }

    public async Task<PagingResponse<TEntity>> Execute(CancellationToken cancellationToken)
    {
        DateTimeOffset? expiresAt = null;

        IReadOnlyCollection<TEntity> items = await GetItems(cancellationToken).ConfigureAwait(false);
        // The count ignores Skip and Take, so it covers every row matching the query, not just
        // this page.
        int totalCount = await GetTotalResultsCount(cancellationToken).ConfigureAwait(false);

        if (this.Request.Filter is IRollingFilter<TEntity> rollingFilter)
        {
            if (rollingFilter.RollingPeriod.HasValue)
            {
                // The compiled timestamp expression runs in memory over the items already loaded,
                // so only the current page decides the expiry.
                var timestamps = items.Select(rollingFilter.RollingTimestampExpression.Compile());
                var tmp = timestamps.OrderBy(m => m).Take(1).ToArray();
                if (tmp.Length>0)
                {
                    // For example, an earliest timestamp of 10:00 with a period of 15 minutes
                    // gives an expiry of 10:15; with no items, ExpiresAt stays null.
                    expiresAt = tmp[0] + rollingFilter.RollingPeriod.Value;
                }
            }
        }

        var response = new PagingResponse<TEntity>()
        {
            Items = items,
            TotalResultsCount = totalCount,
            ExpiresAt = expiresAt,
            Request = this.Request
        };

        foreach(var action in executionCallbacks)
        {
            // Each callback gets the same response object that is returned, so changes it makes
            // are seen by the caller.
            action.Invoke(response);
        }

        return response;
    }

    private async Task<IReadOnlyCollection<TEntity>> GetItems(CancellationToken cancellationToken)
    {
        // An empty-source request loads no items, but the count below still reports whether any
        // row exists.
        if (this.Request.IsEmptySourceRequest)
        {
            return Array.Empty<TEntity>();
        }

        var queryable = this.query.WithTranslations();

        // A Take of zero gives an empty in-memory page without querying the source; otherwise the
        // first Skip rows are dropped. For example, Skip 20 and Take 10 return rows 21 to 30.
        var paged = this.Request.Take == 0 ? Enumerable.Empty<TEntity>().AsQueryable() : queryable.Skip(this.Request.Skip);

        // A null Take keeps every row after Skip.
        if (this.Request.Take is not null)
        {
            paged = paged.Take(this.Request.Take.Value);
        }


        // Only sources that support async enumeration, such as Entity Framework queries, are
        // awaited, since ToArrayAsync requires IAsyncEnumerable; in-memory queries run
        // synchronously.
        var items = paged is IAsyncEnumerable<TEntity>
            ? await paged.ToArrayAsync(cancellationToken).ConfigureAwait(false)
            : paged.ToArray();
        
        return items;
    }

    private async Task<int> GetTotalResultsCount(CancellationToken cancellationToken)
    { 
        var queryable = this.query.WithTranslations();
        // For an empty-source request the count is 1 if any row matches and 0 if none, which shows
        // that data exists without counting all of it; otherwise it is the full count.
        var count = this.Request.IsEmptySourceRequest
            ? (queryable is IAsyncEnumerable<TEntity>
                ? await queryable.AnyAsync(cancellationToken).ConfigureAwait(false)
                : queryable.Any())
                ? 1
                : 0
            : (queryable is IAsyncEnumerable<TEntity>
                ? await queryable.CountAsync(cancellationToken).ConfigureAwait(false)
                : queryable.Count());
        return count;
    }
}
