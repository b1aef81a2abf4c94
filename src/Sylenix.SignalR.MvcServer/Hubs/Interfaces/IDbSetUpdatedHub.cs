/*
 * Declares a hub that is told, asynchronously and cancellably, when a context saves changes, and
 * that registers subscriptions.
 */
using Sylenix.Observable.EventArguments;
using System.Threading;
using System.Threading.Tasks;

namespace Sylenix.SignalR.MvcServer.Hubs.Interfaces
{
    public interface IDbSetUpdatedHub
    {
        Task OnDbSavedChanges(SavedChangesEventArgs args,
            CancellationToken cancellationToken);

        void AddSubscription(IDbSetUpdatedSubscription subscription);
    }
}
