/*
 * Runs one page of a query against a table that comes from a fresh CoreDbContext, and returns the
 * rows with the total count and an optional staleness time. The query first filters the entity
 * table, then orders it and pages it, and last shapes the rows through a chain of row selectors
 * built up by Select. When the request has a connection ID, Subscribe lazily attaches a
 * DbQuerySubscription. The first Execute registers that subscription, which re-runs this same
 * query whenever the database changes or the page expires. The query keeps no state between
 * executions except that subscription.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Database;
using QualaNor.Modules.Paging;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Linq.Translations;
using QualaNor.Authentication;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;

namespace QualaNor.Core.DbQuerying
{
    public class DbQuery<TEntity, TRow>
    {
        private readonly Func<CoreDbContext, IQueryable<TEntity>> tableGetter;
        private readonly DbQuerySubscriptionFactory dbQuerySubscriptionFactory;
        /// <summary>
        /// Null until Subscribe is called with a connection ID. After that, one instance is reused
        /// for every later Subscribe call.
        /// </summary>
        private DbQuerySubscription<TEntity, TRow> subscription;

        private static ILogger log => LogHelper.GetLogger<DbQuery<TEntity, TRow>>();

        public DbQuery(Func<CoreDbContext, IQueryable<TEntity>> tableGetter, Func<IQueryable<TEntity>, IQueryable<TRow>> rowSelector, IAuthContext authContext, PagingRequest pagingRequest, DbQuerySubscriptionFactory dbQuerySubscriptionFactory)
        {
            this.RowSelector = rowSelector;
            this.tableGetter = tableGetter;
            this.AuthContext = authContext;
            this.Request = pagingRequest;
            this.dbQuerySubscriptionFactory = dbQuerySubscriptionFactory;
        }

        public IAuthContext AuthContext { get; }

        public PagingRequest Request { get; }

        public Func<IQueryable<TEntity>, IQueryable<TRow>> RowSelector { get; }

        /// <summary>
        /// Does nothing without a connection ID, so callers can chain it on every query. Each call
        /// adds one more entity type that the subscription reacts to.
        /// </summary>
        public DbQuery<TEntity, TRow> Subscribe<TSubscriptionEntity>() where TSubscriptionEntity : class
        {
            if (!string.IsNullOrEmpty(this.Request.ConnectionId))
            {
                if (this.subscription == null)
                {
                    this.subscription = dbQuerySubscriptionFactory.Create(this);
                }

                this.subscription.Subscribe<TSubscriptionEntity>();
            }
            
            return this;
        }

        /// <summary>
        /// Builds a new query whose row selector runs the current one and then this projection. The
        /// new query shares the table, the auth context and the request, but it starts with no
        /// subscription.
        /// </summary>
        public DbQuery<TEntity, TRow2> Select<TRow2>(System.Linq.Expressions.Expression<Func<TRow, TRow2>> selector)
        {
            var rowSelector = this.RowSelector.Then(table => table.Select(selector));
            var other = new DbQuery<TEntity, TRow2>(this.tableGetter, rowSelector, this.AuthContext, this.Request, this.dbQuerySubscriptionFactory);
            return other;
        }

        public async Task<PagingResponse<TRow>> Execute(CancellationToken cancellationToken)
        {
            log.Debug(m => m("Executing query to select '{0}' items from the '{1}' table... (connectionId: {2})", typeof(TRow).Name, typeof(TEntity).Name, this.Request.ConnectionId));
            Stopwatch stopwatch = Stopwatch.StartNew();

            // One context is created per execution and disposed when the method returns. That is
            // why the rows and the count are materialised below, before the method ends.
            using var dbContext = new CoreDbContext(AuthContext);
            
            // This runs only once. The subscription sets IsSubscribed before it re-enters this
            // method, so the nested call skips this block and does not recurse. The nested call's
            // response is discarded, and this call goes on to build its own response.
            if (subscription is { IsSubscribed: false })
            {
                await subscription.Execute(cancellationToken).ConfigureAwait(false);
            }
            
            IQueryable<TEntity> table = tableGetter(dbContext);

            // Only an IndexFilter for this entity type adds a Where clause. Any other filter type
            // leaves the table unfiltered here.
            if (Request.Filter is IndexFilter<TEntity> indexFilter)
            {
                var expression = indexFilter.GetExpression();
                table = table.Where(expression);
            }

            if (Request.OrderBy != null)
            {
                table = Request.OrderBy.Apply(table);
            }
            
            // A Take of 0 gives an empty page without querying rows. A null Take skips
            // Request.Skip rows and returns everything after them. For example, Skip 20 with Take
            // 10 yields rows 21 to 30.
            IQueryable<TEntity> result = this.Request.Take == 0 ? Enumerable.Empty<TEntity>().AsQueryable() : table.Skip(Request.Skip);
            if (Request.Take != null)
            {
                result = result.Take(Request.Take.Value);
            }

            var rowSelector = this.RowSelector(result);

            var expressiveQuery = rowSelector.WithTranslations();

            DateTimeOffset? expiresAt = null;
            // For rolling filters, the earliest timestamp on the current page plus the rolling period
            // is when the page next goes stale. It stays null when the page is empty or there is no
            // rolling period.
            if (Request.Filter is IRollingFilter<TEntity> filter)
            {
                if (filter.RollingPeriod != null)
                {
                    // The compiled delegate makes Select bind to the in-memory overload. So the
                    // current page's entities are loaded, and the earliest timestamp is found on
                    // the client.
                    var expressiveListTable = result.WithTranslations();
                    var compiled = filter.RollingTimestampExpression.Compile();
                    DateTimeOffset[] expiresAtArray = expressiveListTable.Select(compiled).OrderBy(m => m).Take(1).ToArray();
                    if (expiresAtArray.Length > 0)
                    {
                        expiresAt = expiresAtArray[0] + filter.RollingPeriod.Value;
                    }
                }
            }

            // TotalResultsCount counts the filtered table before Skip and Take, so it covers all
            // pages. Subscription stays null for queries that were never subscribed.
            var pagingResponse = new PagingResponse<TRow>
            {
                Items = rowSelector.ToArray(),
                TotalResultsCount = table.Count(),
                ExpiresAt = expiresAt,
                Subscription = subscription,
            };

            stopwatch.Stop();
            log.Debug(m => m("Executed query to select '{0}' items from the '{1}' table in {3:0.00}ms... (connectionId: {2})", typeof(TRow).Name, typeof(TEntity).Name, this.Request.ConnectionId, stopwatch.Elapsed.TotalMilliseconds));

            return pagingResponse;
        }
    }
}
