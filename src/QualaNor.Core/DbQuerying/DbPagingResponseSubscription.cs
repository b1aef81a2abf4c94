/*
 * Keeps one client connection's paged query result current after the first response. Execute
 * registers the instance with the IDbSetUpdatedHub and runs the query. After that,
 * OnDbSavedChanges and the expiration timer both go through refreshAction, which runs Refresh.
 * Refresh waits for the initial query to finish, re-runs the query under refreshLock, and compares
 * the previous page with the new one. It sends a diff to that one connection over SignalR only
 * when they differ. Every query opens its own auth scope and CoreDbContext from authContext, and
 * currentPage is the state Refresh compares against.
 */
using Sylenix;
using Sylenix.CS.Universal.Classes.Async;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;
using Sylenix.SignalR.MvcServer.Hubs;
using Sylenix.SignalR.MvcServer.Hubs.Interfaces;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Core.Threading;
using QualaNor.Modules.Paging;
using System.Diagnostics;

namespace QualaNor.Core.DbQuerying;

public class DbPagingResponseSubscription<TRow> : IDbSetUpdatedSubscription, IDisposable
{
    /// <summary>
    /// Lower bound for the expiry timer: an ExpiresAt that has already passed, or is under 10 ms
    /// away, still schedules a refresh 10 ms out, which keeps Interval positive as
    /// System.Timers.Timer requires.
    /// </summary>
    private static readonly TimeSpan MINIMUM_INTERVAL = TimeSpan.FromMilliseconds(10);
    private static readonly TimeSpan REFRESH_RATE_LIMIT_DELAY = TimeSpan.FromMilliseconds(250);

    /// <summary>
    /// Serialises Refresh calls so that each one reads currentPage, re-queries and reads it back
    /// without another refresh replacing it in between.
    /// </summary>
    private readonly AsyncLock refreshLock = new AsyncLock();
    /// <summary>
    /// Completed by Execute once its first query ends, even if that query throws, and also by
    /// Dispose; Refresh awaits it before touching currentPage.
    /// </summary>
    private readonly TaskCompletionSource<bool> initialQueryCompleted = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
    /// <summary>
    /// One-shot timer (AutoReset false) that GetPagingResponse re-arms after each query whose
    /// response carries ExpiresAt.
    /// </summary>
    private readonly System.Timers.Timer itemExpirationTimer;
    private readonly Func<CoreDbContext, PagingQueryable<TRow>> queryFunc;
    private readonly ICollection<IDbPagingSubscriptionFilter> subscriptionFilters = new ThreadSafeHashSet<IDbPagingSubscriptionFilter>();

    /// <summary>
    /// Last page loaded by GetPagingResponse; Refresh keeps the previous value to diff against.
    /// </summary>
    private PagingResult<TRow> currentPage;
    private IAuthContext authContext;
    private IServiceScopeFactory serviceScopeFactory;
    private readonly RateLimitedAction refreshAction;
    /// <summary>
    /// Built on every access; its format string puts RequestUrl and ConnectionId ahead of each
    /// message.
    /// </summary>
    private ILogger log => LogHelper.GetLogger<DbPagingResponseSubscription<TRow>>().WithFormat($"{RequestUrl} | {ConnectionId} | {{0}}");
    /// <summary>
    /// Sent with every DbSetUpdated message next to the diff.
    /// </summary>
    public Guid ID { get; } = Guid.NewGuid();

    public DbPagingResponseSubscription(
        IServiceScopeFactory serviceScopeFactory,
        IHttpContextAccessor httpContextAccessor,
        Func<CoreDbContext, PagingQueryable<TRow>> queryFunc,
        IAuthContext authContext,
        string clientConnectionId)
    {
        this.queryFunc = queryFunc ?? throw new ArgumentNullException(nameof(queryFunc));
        this.authContext = authContext ?? throw new ArgumentNullException(nameof(authContext));
        this.serviceScopeFactory = serviceScopeFactory ?? throw new ArgumentNullException(nameof(serviceScopeFactory));
        // Null when there is no accessor or no current HttpContext.
        RequestUrl = httpContextAccessor?.HttpContext?.Request.GetDisplayUrl();
        ConnectionId = clientConnectionId ?? throw new ArgumentNullException(nameof(clientConnectionId));

        itemExpirationTimer = new System.Timers.Timer
        {
            AutoReset = false
        };
        itemExpirationTimer.Elapsed += OnExpirationTimerElapsed;

        // Refresh is not called directly anywhere here; both triggers go through this action,
        // built with REFRESH_RATE_LIMIT_DELAY.
        refreshAction = new RateLimitedAction(Refresh, REFRESH_RATE_LIMIT_DELAY);
    }

    public void Dispose()
    {
        // Tears down both refresh triggers: first the rate-limited action, then the expiration
        // timer, which is unhooked before it is stopped and disposed.
        refreshAction.Dispose();
        itemExpirationTimer.Elapsed -= OnExpirationTimerElapsed;
        itemExpirationTimer.Stop();
        itemExpirationTimer.Dispose();

        // Allow any in-flight 'WaitForInitialQuery' calls to stop blocking.
        initialQueryCompleted.TrySetResult(true);
    }

    public string ConnectionId { get; }
    public string RequestUrl { get; }
    public bool IsSubscribed { get; private set; }

    /// <summary>
    ///     Adds a filter to control when the query is executed.
    /// </summary>
    /// <remarks>
    ///     If <paramref name="subscriptionFilter" /> matches a database update, the the query will be
    ///     executed, and updates will be sent to the client when the set of results change.
    ///     A query might match a filter, for example, if set contains a row that was just updated,
    ///     or removed as a result of the update.
    /// </remarks>
    public DbPagingResponseSubscription<TRow> Subscribe(IDbPagingSubscriptionFilter subscriptionFilter)
    {
        subscriptionFilters.Add(subscriptionFilter);
        return this;
    }

    /// <summary>
    ///     Registers this <see cref="DbPagingResponseSubscription{TRow}" /> to recieve updates when the database
    ///     changes, and returns the initial query results.
    /// </summary>
    public async Task<PagingResponse<TRow>> Execute(CancellationToken cancellationToken)
    {
        // Without a filter, OnDbSavedChanges could never match, so an empty subscription is
        // rejected before it registers with the hub.
        if (subscriptionFilters.Any() == false)
        {
            throw new InvalidOperationException("Subscription must have at least one type to subscribe to.");
        }

        // Registration uses a short-lived auth scope that is disposed straight after
        // AddSubscription; IsSubscribed is set only once that call returns.
        using (var scope = serviceScopeFactory.CreateAuthScope(authContext))
        {
            var dbSetUpdatedHub = scope.ServiceProvider.GetService<IDbSetUpdatedHub>();
            dbSetUpdatedHub.AddSubscription(this);
        }
        IsSubscribed = true;
        log.Debug(m => m("Client with ID '{0}' is now subscribed to results from '{1}'.", ConnectionId, RequestUrl));

        try
        {
            var pagingResponse = await GetPagingResponse(cancellationToken).ConfigureAwait(false);
            pagingResponse.Subscription = this;
            return pagingResponse;
        }
        finally
        {
            // Signalled in finally so that Refresh calls waiting in WaitForInitialQuery are
            // released even if the first query throws or is cancelled.
            initialQueryCompleted.TrySetResult(true);
        }
    }

    public Task OnDbSavedChanges(SavedChangesEventArgs args)
    {
        var filterWasApplied = subscriptionFilters.Any(m => m.IsApplicable(args));
        if (filterWasApplied)
        {
            refreshAction.Invoke();
        }

        // Nothing is awaited here: the refresh work is left to refreshAction and a completed task
        // is returned.
        return Task.CompletedTask;
    }

    private void OnExpirationTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
        log.Debug(m => m("Item expiration timer elapsed."));
        refreshAction.Invoke();
    }

    private async Task Refresh(CancellationToken cancellationToken)
    {
        // Returns false only when cancelled while waiting, and the refresh is then dropped.
        var initialQueryCompleted = await WaitForInitialQuery(cancellationToken).ConfigureAwait(false);
        if (!initialQueryCompleted)
        {
            return;
        }

        PagingResult<TRow> oldPage;
        PagingResult<TRow> newPage;

        // oldPage and newPage are both read inside the lock, because GetPagingResponse replaces
        // currentPage as a side effect and its return value is ignored here.
        using (await refreshLock.LockAsync(cancellationToken).ConfigureAwait(false))
        {
            oldPage = currentPage;
            await GetPagingResponse(cancellationToken).ConfigureAwait(false);
            newPage = currentPage;
        }

        // PagingResult.Equals compares the total count, the item count and each row's JSON in
        // order, so a save that leaves the page identical sends nothing.
        if (!newPage.Equals(oldPage))
        {
            log.Trace(m => m("Database has been updated and the page results have changed. Client will be notified of the update."));

            using var serviceScope = serviceScopeFactory.CreateAuthScope(authContext);

            // Clients.Client(ConnectionId) targets only the connection that created this
            // subscription.
            var dbSetUpdatedHub = serviceScope.ServiceProvider.GetService<IHubContext<DbSetUpdatedHub>>();
            var client = dbSetUpdatedHub.Clients.Client(ConnectionId);
            var diff = PagingResultComparer.GetDiff(oldPage, newPage);
            var message = new { diff, ID };
            log.Debug(m => m("Sending 'DbSetUpdated' message to client. {0}.", diff));

            await client.SendAsync("DbSetUpdated", message, cancellationToken).ConfigureAwait(false);
        }
        else
        {
            log.Trace(m => m("Database has been updated, however page results haven't changed. Client will not be notified of the update."));
        }
    }

    private async Task<bool> WaitForInitialQuery(CancellationToken cancellationToken)
    {
        if (this.initialQueryCompleted.Task.IsCompleted)
        {
            return true;
        }

        try
        {
            await initialQueryCompleted.Task.WaitAsync(cancellationToken).ConfigureAwait(false);
            return true;
        }
        catch (OperationCanceledException)
        {
            return false;
        }
    }

    private async Task<PagingResponse<TRow>> GetPagingResponse(CancellationToken cancellationToken)
    {
        // Stops any pending expiry first, so the timer only ever runs for the page about to be
        // loaded.
        itemExpirationTimer.Stop();

        // Each query gets its own auth scope and CoreDbContext, disposed when this method returns.
        using var scope = serviceScopeFactory.CreateAuthScope(authContext);
        var db = scope.ServiceProvider.GetRequiredService<CoreDbContext>();

        log.Trace(m => m("Querying database..."));
        var query = queryFunc(db);
        var pagingResponse = await query.Execute(cancellationToken).ConfigureAwait(false);
        log.Trace(m => m("Queried database."));

        currentPage = new PagingResult<TRow>(pagingResponse);

        if (pagingResponse.ExpiresAt != null)
        {
            var now = DateTimeOffset.UtcNow;
            // Example: an ExpiresAt 3 s from now gives a 3000 ms interval; an ExpiresAt 2 s in the
            // past gives a negative interval, which is raised to 10 ms so the refresh happens
            // almost at once.
            var interval = pagingResponse.ExpiresAt.Value - now;
            if (interval < MINIMUM_INTERVAL)
            {
                interval = MINIMUM_INTERVAL;
            }

            log.Debug(m => m("Waiting {0} for next item to expire.", interval.ToFriendlyString("0")));
            itemExpirationTimer.Interval = interval.TotalMilliseconds;
            itemExpirationTimer.Start();
        }

        return pagingResponse;
    }
}
