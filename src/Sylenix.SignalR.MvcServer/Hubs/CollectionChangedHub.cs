/*
 * Sends "CollectionModified" messages to SignalR groups named after observable subscription GUIDs.
 * A static map shared by every hub instance records which GUIDs each connection has joined. Server
 * code calls the static Subscribe, which records the GUID and adds the connection to its group
 * through a hub context from the service locator. Client calls to Unsubscribe, UnsubscribeMany and
 * UnsubscribeAll, and disconnects, leave the group, drop the GUID from the map and call
 * ObservableDbTracker.Unsubscribe. The static constructor attaches the handler to
 * ObservableDbTracker.CollectionModified, and that handler pushes each change to the matching
 * group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Linq.Expressions;
using Sylenix.Logging;
using Sylenix.Mvc.Antipattern;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;
using Sylenix.Observable.Interfaces;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Sylenix.SignalR.MvcServer.Hubs
{
    [Authorize]
    public class CollectionChangedHub : Hub
    {
        /// <summary>
        /// Keyed by connection ID; each value is the set of subscription GUIDs that connection
        /// joined. It is static because SignalR creates a new hub instance for each invocation.
        /// </summary>
        private readonly static ThreadSafeDictionary<string, ThreadSafeHashSet<Guid>> subscriptions = new ThreadSafeDictionary<string, ThreadSafeHashSet<Guid>>();
        private static ILogger log { get { return LogHelper.GetLogger< CollectionChangedHub >(); } }
        /// <summary>
        /// Runs once, on first use of the type (for example the first static Subscribe call), and
        /// the handler is never detached.
        /// </summary>
        static CollectionChangedHub()
        {
            ObservableDbTracker.CollectionModified += ObservableDbSet_CollectionModified;
        }
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Unsubscribes the specific connection ID from the specified SignalR group.
        /// </summary>
        private async Task UnsubscribeFromGroup(string connectionId, params Guid[] groupIds)
        {
            foreach (var groupId in groupIds)
            {
                // The group name is the GUID's default string form, matching the name used by
                // Subscribe and by the change handler.
                await Groups?.RemoveFromGroupAsync(connectionId, groupId.ToString());
                var groups = subscriptions[connectionId];
                if (groups != null)
                {
                    groups.Remove(groupId);

                    // Drops the connection's entry once its last GUID is gone, so the map holds no
                    // empty sets.
                    if (groups.Count == 0)
                    {
                        log.Trace(m => m("Client {0} is no longer subscribed to any groups'.", connectionId));
                        subscriptions.Remove(connectionId);
                    }
                }
                // Called for every GUID passed in, whether or not the connection had it recorded.
                ObservableDbTracker.Unsubscribe(groupId);
            }
        }

        async Task ClientDisconnected(string connectionId)
        {
            log.Debug(m => m("Client '{0}' disconnected from CollectionChangedHub.", connectionId));
            // The entry is removed before the loop, so the lookup inside UnsubscribeFromGroup
            // finds no set for this connection and only group leave and tracker cleanup take
            // effect.
            if (subscriptions.TryRemove(connectionId, out var groups))
            {
                await UnsubscribeFromGroup(connectionId, groups.ToArray()).ConfigureAwait(false);
            }
        }

        public static async Task Subscribe(string clientConnectionId, Guid groupId, CancellationToken token)
        {
            // Static method with no hub Context, so the hub context is taken from the service
            // locator.
            var hub = Sylenix.Mvc.Antipattern.CallContextServiceLocator.Locator.ServiceProvider.GetService<IHubContext<CollectionChangedHub>>();

            // The GUID is recorded before the group join; if AddToGroupAsync throws, the GUID
            // stays in the map.
            subscriptions.AddOrUpdate(clientConnectionId,
                (k) => new ThreadSafeHashSet<Guid> { groupId },
                (k, v) => { v.Add(groupId); return v; });

            await hub.Groups.AddToGroupAsync(clientConnectionId, groupId.ToString(), token).ConfigureAwait(false);
            log.Debug(m => m("Subscribed client '{0}' to group '{1}'.", clientConnectionId, groupId));
        }

        /// <summary>
        /// Unsubscribes the client running this method from the specified DbSet event group.
        /// </summary>
        public async Task Unsubscribe(string id)
        {
            // Guid.Parse throws on a non-GUID string before any state changes.
            Guid groupId = Guid.Parse(id);
            await UnsubscribeFromGroup(this.Context.ConnectionId, groupId).ConfigureAwait(false);
            log.Debug(m => m("Unsubscribed client '{0}' from group '{1}'.", this.Context.ConnectionId, id));
        }
        /// <summary>
        /// Unsubscribes the client running this method from the specified DbSet event groups.
        /// </summary>
        public async Task UnsubscribeMany(IEnumerable<string> subscriptionIds)
        {
            foreach (var subscriptionId in subscriptionIds)
            {
                // IDs are handled in order; a malformed ID stops the loop, and the earlier ones
                // stay unsubscribed.
                await Unsubscribe(subscriptionId).ConfigureAwait(false);
            }
        }
        /// <summary>
        /// Unsubscribes the client running this method from the specified DbSet event groups, or all groups if the given IDs are null.
        /// </summary>
        public async Task UnsubscribeAll(IEnumerable<string> subscriptionIds)
        {
            // With null, this takes the connection's own recorded set. That set is copied with
            // ToArray before the loop because UnsubscribeFromGroup removes from it while
            // iterating.
            IEnumerable<Guid> ids = subscriptionIds is not null ? subscriptionIds.Select(m => Guid.Parse(m)) : subscriptions[this.Context.ConnectionId];
            foreach (var id in ids.ToArray())
            {
                await UnsubscribeFromGroup(this.Context.ConnectionId, id).ConfigureAwait(false);
            }
            log.Debug(m => m("Unsubscribed client '{0}' from all CollectionChanged groups.", this.Context.ConnectionId));
        }

        public override Task OnConnectedAsync()
        {
            log.Debug(m => m("Client '{0}' connected.", base.Context?.ConnectionId));
            return base.OnConnectedAsync();
        }

        public override async Task OnDisconnectedAsync(Exception ex)
        {
            log.Debug(m => m("Client '{0}' disconnected.", base.Context?.ConnectionId));
            // Subscriptions are cleaned up before the base disconnect handling runs.
            await ClientDisconnected(base.Context?.ConnectionId).ConfigureAwait(false);
            await base.OnDisconnectedAsync(ex).ConfigureAwait(false);
        }

        /// <summary>
        /// An async void event handler, so every exception is caught and logged here. A sender that
        /// is not an IServerObservable fails at the cast and also ends up in the catch. Clients
        /// receive both the subscription ID and the event arguments.
        /// </summary>
        static async void ObservableDbSet_CollectionModified(object sender, SavedChangesEventArgs args)
        {
            try
            {
                var id = (sender as IServerObservable).SubscriptionID;
                log.Debug(m => m("Subscribed collection '{0}' has been modified.", id));
                var hub = CallContextServiceLocator.Locator.ServiceProvider.GetService<IHubContext<CollectionChangedHub>>();
                var group = hub.Clients.Group(id.ToString());
                log.Trace(m => m("Invoking CollectionModified on the client group '{0}'.", id));
                await group.SendAsync("CollectionModified", id, args).ConfigureAwait(false);

            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when sending a 'CollectionModified' message to clients. (subscriptionID: {0})", (sender as IServerObservable)?.SubscriptionID), ex);
            }
        }
    }
}
