/*
 * Connects EfObservableDbTracker.SavedChanges to the DbSetUpdated hub. The constructor attaches to
 * the static event and Dispose detaches from it, so the event keeps this instance reachable until
 * it is disposed. On each save, the handler resolves IDbSetUpdatedHub from the stored provider and
 * awaits its fan-out to the subscriptions.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Linq.Expressions;
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.Interfaces;
using Sylenix.SignalR.MvcServer.Hubs.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;


namespace Sylenix.SignalR.MvcServer.Hubs
{
    public class DbSetUpdatedHubManager : IDisposable
    {
        private readonly IServiceProvider serviceProvider;
        private static ILogger log { get { return LogHelper.GetLogger<DbSetUpdatedHubManager>(); } }

        public DbSetUpdatedHubManager(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
            EfObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;
        }

        public void Dispose()
        {
            EfObservableDbTracker.SavedChanges -= ObservableDbTracker_SavedChanges;
        }

        /// <summary>
        /// An async void handler, so failures must be caught here. A null hub from GetService or a
        /// faulted send is logged rather than leaving the handler.
        /// </summary>
        private async void ObservableDbTracker_SavedChanges(object sender, Sylenix.Observable.EventArguments.SavedChangesEventArgs e)
        {
            try
            {
                var dbSetUpdatedHub = this.serviceProvider
                    .GetService<IDbSetUpdatedHub>();

                await dbSetUpdatedHub.OnDbSavedChanges(e, CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                log.Error(m => m($"An error occurred when sending a 'DbSetUpdated' message to clients."), ex);
            }
        }
    }
}
