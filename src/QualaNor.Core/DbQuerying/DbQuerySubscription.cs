/*
 * Keeps one client's paged query live. It registers with the hub and re-runs the query whenever a
 * save touches a subscribed entity type, or when the earliest item on the page expires. After each
 * re-run it compares the serialised response with the previous one, and it notifies the client
 * over SignalR only when the two differ. The subscription owns a service scope and a one-shot
 * timer, and Dispose releases both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix;
using Sylenix.Logging;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Extensions;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Sylenix.SignalR.MvcServer.Hubs;
using Sylenix.SignalR.MvcServer.Hubs.Interfaces;
using QualaNor.Modules.Paging;

namespace QualaNor.Core.DbQuerying
{
    public class DbQuerySubscription<TEntity, TRow> : IDbSetUpdatedSubscription, IDisposable
    {
        private static ILogger log => LogHelper.GetLogger<DbQuerySubscription<TEntity, TRow>>();

        /// <summary>
        /// With AutoReset false, the timer fires once per Start. GetPagingResponse re-arms it after
        /// each evaluation that has an expiry time.
        /// </summary>
        private readonly System.Timers.Timer itemExpirationTimer;
        private readonly DbQuery<TEntity, TRow> dbQuery;
        /// <summary>
        /// Created in the constructor and disposed in Dispose. The hub and the hub context are
        /// resolved from this scope.
        /// </summary>
        private readonly IServiceScope serviceScope;

        /// <summary>
        /// Duplicates are kept if the same type is subscribed twice. They have no effect on
        /// matching.
        /// </summary>
        private readonly List<Type> subscribedTypes = new List<Type>();

        public Guid ID { get; } = Guid.NewGuid();

        public DbQuerySubscription(DbQuery<TEntity, TRow> dbQuery, IServiceScopeFactory serviceScopeFactory, IHttpContextAccessor httpContextAccessor)
        {
            if (dbQuery == null)
            {
                throw new ArgumentNullException(nameof(dbQuery));
            }

            if (string.IsNullOrEmpty(dbQuery.Request?.ConnectionId))
            {
                throw new ArgumentNullException(nameof(dbQuery), $"The {nameof(dbQuery)} parameter must have a Request.ConnectionId.");
            }

            this.dbQuery = dbQuery;
            this.serviceScope = serviceScopeFactory.CreateScope();
            // Null when there is no current HTTP context. It is used only in log messages.
            this.RequestUrl = httpContextAccessor?.HttpContext?.Request.GetDisplayUrl();

            this.itemExpirationTimer = new System.Timers.Timer
            {
                AutoReset = false,
            };

            this.itemExpirationTimer.Elapsed += OnExpirationTimerElapsed;
        }

        /// <summary>
        /// The handler is detached before stopping, so a timer that has already queued does not run
        /// Refresh against the disposed scope.
        /// </summary>
        public void Dispose()
        {
            this.itemExpirationTimer.Elapsed -= OnExpirationTimerElapsed;
            this.itemExpirationTimer.Stop();
            this.itemExpirationTimer.Dispose();

            this.serviceScope.Dispose();
        }

        public string ConnectionId => this.dbQuery.Request.ConnectionId;
        public string RequestUrl { get; }
        
        public bool IsSubscribed { get; private set; }

        public DbQuerySubscription<TEntity, TRow> Subscribe<TSubscriptionEntity>() where TSubscriptionEntity : class
        {
            this.subscribedTypes.Add(typeof(TSubscriptionEntity));
            return this;
        }

        /// <summary>
        /// Registers with the hub every time it is called. IsSubscribed is set before the query
        /// runs, which stops DbQuery.Execute from calling back into this method.
        /// </summary>
        public async Task<PagingResponse<TRow>> Execute(CancellationToken cancellationToken)
        {
            if (!this.subscribedTypes.Any())
            {
                throw new InvalidOperationException("Subscription must have at least one type to subscribe to.");
            }

            var hub = this.serviceScope.ServiceProvider.GetService<IDbSetUpdatedHub>();
            hub.AddSubscription(this);
            IsSubscribed = true;
            log.Debug(m => m($"Client with ID '{ConnectionId}' is now subscribed to results from '{this.RequestUrl}'."));

            var result = await GetPagingResponse(cancellationToken).ConfigureAwait(false);
            result.Subscription = this;
            return result;
        }

        public Task OnDbSavedChanges(Sylenix.Observable.EventArguments.SavedChangesEventArgs args)
        {
            // IsInstanceOfType lets a subscription to a base type also react to saves of derived
            // types.
            bool isSubscribed = args.AllChangedEntities.Any(e => subscribedTypes.Any(m => m.IsInstanceOfType(e)));
            Task task = isSubscribed ? Refresh(cancellationToken: CancellationToken.None) : Task.CompletedTask;
            return task;
        }

        /// <summary>
        /// Errors are caught here because an exception thrown from an async void timer handler has
        /// no caller to receive it.
        /// </summary>
        private async void OnExpirationTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                await Refresh(cancellationToken: CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                log.Error(m => m($"An error occurred when handling the item expiration timer elapsed event. Unable to notify client with connection ID '{ConnectionId}' of a potential update for their subscription to '{RequestUrl}'."), exception);
            }
        }

        /// <summary>
        /// Compares the whole serialised response, not only the items. A change in the total count
        /// or in the expiry time also causes a notification.
        /// </summary>
        private async Task Refresh(CancellationToken cancellationToken)
        {
            string oldPageJson = this.currentPageJson;
            await GetPagingResponse(cancellationToken).ConfigureAwait(false);
            string newPageJson = this.currentPageJson;

            if (newPageJson != oldPageJson)
            {
                log.Info(m => m($"Database has been updated and the page results have changed. Client with connection ID '{ConnectionId}' will be notified of the update for their subscription to '{this.RequestUrl}'."));
                var hubContext = this.serviceScope.ServiceProvider.GetService<IHubContext<DbSetUpdatedHub>>();
                var client = hubContext.Clients.Client(ConnectionId);
                // Sends only this subscription's ID. The client has to fetch the page again to see
                // the new data.
                await client.SendAsync("DbSetUpdated", this.ID, cancellationToken: cancellationToken).ConfigureAwait(false);
            }
            else
            {
                log.Info(m => m($"Database has been updated, however page results haven't changed. Client with connection ID '{ConnectionId}' will not be notified of the update for their subscription to '{this.RequestUrl}'."));
            }
        }

        /// <summary>
        /// Null until the first evaluation, so the first Refresh always counts as changed.
        /// </summary>
        private string currentPageJson;
        private static readonly TimeSpan MINIMUM_INTERVAL = TimeSpan.FromMilliseconds(10);

        private async Task<PagingResponse<TRow>> GetPagingResponse(CancellationToken cancellationToken)
        {
            // Stopping first means an older expiry cannot fire while the query is being
            // re-evaluated. The timer stays stopped if the new page has no expiry time.
            this.itemExpirationTimer?.Stop();
            log.Info(m => m($"Evaluating query for client with connection ID '{ConnectionId}' for their subscription to '{this.RequestUrl}'."));
            var result = await this.dbQuery.Execute(cancellationToken).ConfigureAwait(false);

            this.currentPageJson = JsonConvert.SerializeObject(result);

            if (result.ExpiresAt.HasValue)
            {
                // Computed as expiry minus now. Interval 10 ms is the floor: with now 12:00:00 and
                // expiry 12:00:05, the raw value is 5 s, so the timer waits 5 s.
                TimeSpan interval = result.ExpiresAt.Value - DateTimeOffset.UtcNow;
                // An expiry that has already passed gives a negative interval. For example, -2 s
                // is raised to 10 ms, so the page refreshes almost at once.
                interval = interval < MINIMUM_INTERVAL ? MINIMUM_INTERVAL : interval;

                log.Info(m => m($"Waiting {interval.ToFriendlyString("0")} for next item to expire."));

                this.itemExpirationTimer.Interval = interval.TotalMilliseconds;
                this.itemExpirationTimer.Start();
            }
            
            return result;
        }
    }
}
