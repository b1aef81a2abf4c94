/*
 * Keeps a static set of IDbSetUpdatedSubscription objects that every hub instance shares, each
 * bound to one connection. AddSubscription registers a subscription. RemoveSubscription removes
 * and disposes one. Clients cancel by ID through Unsubscribe, and a disconnect removes every
 * subscription belonging to that connection. OnDbSavedChanges sends a save event to all
 * subscriptions at once, and each subscription decides whether to notify its own client.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Linq.Expressions;
using Sylenix.Logging;
using Sylenix.Observable.EventArguments;
using Sylenix.Observable.Interfaces;
using Sylenix.SignalR.MvcServer.Hubs.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;


namespace Sylenix.SignalR.MvcServer.Hubs
{
    [Authorize]
    public class DbSetUpdatedHub : Hub, IDbSetUpdatedHub
    {
        static readonly ThreadSafeHashSet<IDbSetUpdatedSubscription> activeSubscriptions = new ThreadSafeHashSet<IDbSetUpdatedSubscription>();
        private readonly IHubContext<DbSetUpdatedHub> hubContext;

        private static ILogger log { get { return LogHelper.GetLogger<DbSetUpdatedHub>(); } }

        public DbSetUpdatedHub(IHubContext<DbSetUpdatedHub> hubContext)
        {
            this.hubContext = hubContext;
        }

        public void AddSubscription(IDbSetUpdatedSubscription subscription)
        {
            System.ArgumentNullException.ThrowIfNull(subscription, nameof(subscription));
            // The count logged next reflects this add, which makes duplicate or leaked
            // registrations visible in the log.
            activeSubscriptions.Add(subscription);
            
            log.Debug(m => m("Added '{0}' subscription. Subscription count is now {1}. (subscriptionId: {2}, connectionId: {3})", subscription.RequestUrl, activeSubscriptions.Count, subscription.ID, subscription.ConnectionId));
        }
        public void RemoveSubscription(IDbSetUpdatedSubscription subscription)
        {
            System.ArgumentNullException.ThrowIfNull(subscription, nameof(subscription));
            
            // Disposal happens only when this call actually removed the subscription, so a failed
            // remove leaves the object untouched.
            if (activeSubscriptions.Remove(subscription))
            {
                log.Debug(m => m("Removed '{0}' subscription. Subscription count is now {1}. (subscriptionId: {2}, connectionId: {3})", subscription.RequestUrl, activeSubscriptions.Count, subscription.ID, subscription.ConnectionId));
                (subscription as IDisposable)?.Dispose();
            }
            else
            {
                log.Warn(m => m("Failed to remove '{0}' subscription. Subscription count remains at {1}. (subscriptionId: {2}, connectionId: {3})", subscription.RequestUrl, activeSubscriptions.Count, subscription.ID, subscription.ConnectionId));
            }
        }
        public void Unsubscribe(string subscriptionId)
        {
            // The ID is parsed inside the predicate, so a malformed ID throws only when the set is
            // not empty; with no subscriptions, the warning below is logged instead.
            var sub = activeSubscriptions.FirstOrDefault(m => m.ID == Guid.Parse(subscriptionId));
            if (sub != null)
            {
                RemoveSubscription(sub);
            }
            else
            {
                log.Warn(m => m("Failed to unsubscribe because no active subscription can be found with the ID '{0}'.", subscriptionId));
            }
        }

        public override Task OnDisconnectedAsync(System.Exception exception)
        {
            if (exception != null)
            {
                log.Warn(m => m("Client with connection ID '{0}' disconnected with exception: {1}", this.Context.ConnectionId, exception.Message));
            }
            else
            {
                log.Debug(m => m("Client with connection ID '{0}' disconnected.", this.Context.ConnectionId));
            }
            // Copied with ToArray first, because RemoveSubscription modifies the set being
            // filtered.
            var activeSubsForClient = activeSubscriptions.Where(m => m.ConnectionId == this.Context.ConnectionId).ToArray();
            foreach (var sub in activeSubsForClient)
            {
                this.RemoveSubscription(sub);
            }
            return base.OnDisconnectedAsync(exception);
        }

        public Task OnDbSavedChanges(SavedChangesEventArgs args, CancellationToken cancellationToken)
        {
            // Every subscription's task starts as WhenAll enumerates the query. If any of them
            // fails, the returned task faults only after all have finished.
            var updateTasks = activeSubscriptions.Select(m => m.OnDbSavedChanges(args));
            return Task.WhenAll(updateTasks);
        }
    }
}
