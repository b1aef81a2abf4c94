/*
 * Describes a subscription, tied to a connection and request URL, that is notified asynchronously
 * when a context saves changes.
 */
using Sylenix.Observable.EventArguments;
using System;
using System.Threading.Tasks;

namespace Sylenix.SignalR.MvcServer.Hubs.Interfaces
{
    public interface IDbSetUpdatedSubscription
    {
        internal const string DbSetUpdatedMethod = "DbSetUpdated";

        string ConnectionId { get; }

        Guid ID { get; }

        string RequestUrl { get; }

        Task OnDbSavedChanges(SavedChangesEventArgs args);
    }
}
