/*
 * Pushes changed display settings to subscribed connections. The static constructor hooks database
 * save events, and any save touching DisplaySettings queues a push pass on the thread pool. Each
 * pass runs under a one-slot semaphore, so passes never overlap. A pass recomputes each
 * subscriber's settings from its stored auth context and compares them property by property with
 * the last snapshot. It sends one PropertyChanged message per changed property, then keeps the new
 * snapshot. Subscribe records the first snapshot and returns it; disconnecting removes the entry.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

using Sylenix;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Mvc.Antipattern;
using Sylenix.Observable;
using Sylenix.Observable.EventArguments;

using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using QualaNor.Authentication;
using QualaNor.Client.Shared.Interfaces;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.SignalR.Hubs.Abstractions;


namespace QualaNor.Core.SignalR.Hubs
{
    public class SettingsHub : SignalRHub
    {
        private readonly IServiceProvider serviceProvider;
        #region Fields

        private static ILogger log => LogHelper.GetLogger<SettingsHub>();

        /// <summary>
        /// Keyed by connection ID; each value holds the auth context and the settings last sent to
        /// that connection.
        /// </summary>
        private static readonly ThreadSafeDictionary<string, SettingsSubscription> subscriptions;

        /// <summary>
        /// Lets only one push pass run at a time over the shared subscriptions.
        /// </summary>
        private static readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
        #endregion

        #region Constructors

        static SettingsHub()
        {
            subscriptions = new ThreadSafeDictionary<string, SettingsSubscription>();
            // Subscribed once per process, before any instance exists, so saves trigger pushes
            // even while no hub call is running.
            ObservableDbTracker.SavedChanges += ObservableDbTracker_SavedChanges;
        }

        public SettingsHub(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        #endregion

        #region Abstraction

        protected override Task OnDisconnected(Exception exception)
        {
            // The returned ApiResponse is discarded; any failure inside Unsubscribe is logged
            // there.
            Unsubscribe();

            return Task.CompletedTask;
        }
        #endregion

        #region Statics

        public static void SendPropertyChanges()
        {
            // Fire and forget: the caller returns at once, and an exception from the pass is
            // logged rather than thrown.
            Task.Run(async () =>
            {
                await sendLock.WaitAsync().ConfigureAwait(false);
                try
                {
                    await SendPropertyChangesAsync().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    log.Error("An error occurred when sending property changed notifications to subscribed clients.",ex);
                }
                finally
                {
                    sendLock.Release();
                }
            });
        }

        public static async Task SendPropertyChangesAsync()
        {
            log.Debug(m => m("Sending property changed notification to subscribed clients..."));

            IHubContext<SettingsHub> hub = CallContextServiceLocator.Locator.ServiceProvider.GetService<IHubContext<SettingsHub>>();

            foreach (var kvp in subscriptions)
            {
                DisplaySettings oldDisplaySettings = kvp.Value.DisplaySettings;
                // Recomputed from the auth context stored at subscribe time.
                DisplaySettings newDisplaySettings = DisplaySettings.GetDisplaySettings(kvp.Value.Auth);

                // Keeps only properties whose value differs: old 5 and new 7 gives (property, 5,
                // 7), while 5 and 5 is dropped. The static Equals also handles nulls.
                ImmutableArray<(PropertyInfo Property, object OldValue, object NewValue)> properties =
                    typeof(IBraviTraSettings<DisplayPropertyConfig>)
                        .GetInterfaceProperties()
                        .Select(property => (Property: property, OldValue: property.GetValue(oldDisplaySettings), NewValue: property.GetValue(newDisplaySettings)))
                        .Where(m => !Equals(m.OldValue, m.NewValue))
                        .ToImmutableArray();

                if (properties.Any())
                {
                    ISingleClientProxy client = hub.Clients.Client(kvp.Key);

                    // One message per changed property, each awaited in turn. A throwing send ends
                    // the whole pass, leaving this snapshot and any later connections unchanged
                    // until the next pass.
                    foreach ((PropertyInfo Property, _, object NewValue) in properties)
                    {
                        await client.SendAsync("PropertyChanged", Property.Name, NewValue).ConfigureAwait(false);
                    }
                }

                // Stored even when nothing changed, so the next pass compares against what this
                // client last received.
                kvp.Value.DisplaySettings = newDisplaySettings;
            }

            log.Debug(m => m("Sent property changed notification to subscribed clients."));
        }

        private class SettingsSubscription
        {
            public SettingsSubscription(IAuthContext authContext, DisplaySettings displaySettings)
            {
                Auth = authContext;
                DisplaySettings = displaySettings;
            }

            public IAuthContext Auth { get; }
            public DisplaySettings DisplaySettings { get; set; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the current settings as the client's starting state, so later PropertyChanged
        /// messages are relative to them.
        /// </summary>
        public ApiResponse<IBraviTraSettings<DisplayPropertyConfig>> Subscribe()
        {
            var response = new ApiResponse<IBraviTraSettings<DisplayPropertyConfig>>();
            try
            {
                log.Debug(m => m("Client subscribing to {0}... (connectionId: {1})", nameof(SettingsHub), Context.ConnectionId));

                var authContext = AuthContext.GetAuthContext(serviceProvider, Context.User);
                var displaySettings = DisplaySettings.GetDisplaySettings(authContext);

                var subscription = new SettingsSubscription(authContext, displaySettings);
                subscriptions.Add(Context.ConnectionId, subscription);

                log.Debug(m => m("Client subscribed to {0}. (connectionId: {1})", nameof(SettingsHub), Context.ConnectionId));
                response.Data = displaySettings;
                response.Successful = true;
            }
            catch (Exception ex)
            {
                // Errors are returned to the caller in the response, not thrown.
                log.Error(m => m("An error occurred when client was subscribing to {0}. (connectionId: {1})", nameof(SettingsHub), Context?.ConnectionId), ex);
                response.Successful = false;
                response.Message = ex.Message;
            }
            return response;
        }

        public ApiResponse Unsubscribe()
        {
            var response = new ApiResponse();
            try
            {
                log.Debug(m => m("Client unsubscribing from {0}... (connectionId: {1})", nameof(SettingsHub), Context.ConnectionId));
                subscriptions.Remove(Context.ConnectionId);
                log.Debug(m => m("Client unsubscribed from {0}. (connectionId: {1})", nameof(SettingsHub), Context.ConnectionId));
                response.Successful = true;
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when client was unsubscribing from {0}. (connectionId: {1})", nameof(SettingsHub), Context?.ConnectionId), ex);
                response.Successful = false;
                response.Message = ex.Message;
            }

            return response;
        }
        #endregion
        #region Events

        private static void ObservableDbTracker_SavedChanges(object sender, SavedChangesEventArgs e)
        {
            // A null collection gives null here, which counts as no match. The pass runs only if
            // some added, removed or modified item is a DisplaySettings.
            if (e.OldItems?.OfType<DisplaySettings>().Any() != true &&
	            e.NewItems?.OfType<DisplaySettings>().Any() != true &&
	            e.ModifiedItems?.OfType<DbEntityModifiedEventArgs>().Any(m => m.Entity is DisplaySettings) != true)
            {
	            return;
            }
            SendPropertyChanges();
        }
        #endregion
    }
}
