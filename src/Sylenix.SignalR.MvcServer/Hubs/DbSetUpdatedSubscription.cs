/*
 * One connection's interest in a set of entity types. On each saved change it collects the
 * distinct runtime types of the changed entities. If any of them matches a subscribed type through
 * Is, it sends "DbSetUpdated" with its ID to that single connection.
 */
using Sylenix.Logging;
using Sylenix.Observable.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Logging;
using Sylenix.SignalR.MvcServer.Hubs.Interfaces;
using Sylenix.Observable.EventArguments;


namespace Sylenix.SignalR.MvcServer.Hubs
{
    public class DbSetUpdatedSubscription : IDbSetUpdatedSubscription
    {
        private readonly IHubContext<DbSetUpdatedHub> hubContext;
        private static ILogger log { get { return LogHelper.GetLogger<DbSetUpdatedSubscription>(); } }

        /// <summary>
        /// Generated per instance; DbSetUpdatedHub.Unsubscribe looks it up by this value, and it is
        /// the payload sent to the client.
        /// </summary>
        public Guid ID { get; } = Guid.NewGuid();
        public DbSetUpdatedSubscription(IHubContext<DbSetUpdatedHub> hubContext, string connectionId)
        {
            this.hubContext = hubContext;
            this.ConnectionId = connectionId;
        }
        
        public string ConnectionId { get; }

        public string RequestUrl { get; init; }

        public IReadOnlyCollection<Type> SubscribedTypes { get; init; }

        public async Task OnDbSavedChanges(SavedChangesEventArgs args)
        {
            // Null entities contribute a null type. Distinct means several changed rows of one
            // type are checked only once.
            var entityTypes = args.AllChangedEntities.Select(m => m?.GetType()).Distinct();
            // For example, with SubscribedTypes {Order} and changes to two Order rows and one
            // Customer, the types are {Order, Customer}. Order matches, so exactly one message is
            // sent. With no changed entities, nothing is sent.
            var isRelevant = this.SubscribedTypes.Any(subscribedType => entityTypes.Any(entityType => entityType.Is(subscribedType)));

            if (isRelevant)
            {
                var client = this.hubContext.Clients.Client(this.ConnectionId);
                log.Info(m => m("Sending updated to client with connection ID '{0}' for their subscription to '{1}'.", this.ConnectionId, this.RequestUrl));
                await client.SendAsync("DbSetUpdated", this.ID).ConfigureAwait(false);
            }
        }

        public override string ToString() => this.RequestUrl ?? base.ToString();
    }
}
