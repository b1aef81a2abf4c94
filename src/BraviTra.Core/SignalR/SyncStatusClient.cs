/*
 * Connects to the sync client status hub and keeps the shared AppState in step with it. The
 * constructor registers a handler that applies each PropertyChanged push to AppState, then starts
 * Subscribe. Subscribe loads the full state, copies every ISyncClientStatus property into
 * AppState, and watches IsSyncClientConfigured so it can clear the transfer terminal setting.
 */
using Sylenix;
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Logging;
using QualaNor.Client.Shared.Interfaces;
using System;
using System.Threading.Tasks;

namespace BraviTra.Core.SignalR
{
    public class SyncStatusClient
        : SignalRClient
    {
        static ILogger log => LogHelper.GetLogger<SyncStatusClient>();

        public SyncStatusClient(Uri serverUri, string authState, string allowCertificateWithThumbprint)
            : base(serverUri, "SyncClientStatusHub", authState, allowCertificateWithThumbprint)
        {
            // The registration is kept in handlers; exceptions are logged inside the callback so a
            // failed update does not leave it.
            handlers.Add(connection.On<string, object>("PropertyChanged", (propertyName, newValue) =>
            {
                try
                {
                    log.Debug(m => m("A PropertyChanged event has been received for '{0}'.", propertyName));
                    AppState.Instance.Update(propertyName, newValue);
                }
                catch (Exception ex)
                {
                    log.Error(m => m("An error occurred when processing a PropertyChanged event for '{0}'.", propertyName), ex);
                }
            }));

            try
            {
                // The task is started but not awaited, so the constructor returns before the state
                // is loaded, and this catch sees only exceptions raised synchronously.
                Subscribe().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                log.Error(m => m("A error occurred in the SyncStatusClient contructor."), ex);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        private async Task Subscribe()
        {
            var appState = await Invoke<ApiResponse<AppState>>(nameof(Subscribe)).GetResult();
            // Only properties declared on ISyncClientStatus are copied, so other AppState members
            // keep their local values.
            foreach (var propertyInfo in typeof(ISyncClientStatus).GetInterfaceProperties())
            {
                var newValue = propertyInfo.GetValue(appState);
                propertyInfo.SetValue(AppState.Instance, newValue);
            }

            AppState.Instance.AttachPropertyChanged<AppState>(m => m.IsSyncClientConfigured, e =>
            {
                // Once the sync client is configured, this terminal stops acting as a transfer
                // terminal.
                if (e.IsSyncClientConfigured && Settings.Instance.IsTransferTerminal)
                    Settings.Instance.IsTransferTerminal = false;
            }, true);
        }

        private Task Unsubscribe()
        {
            return Invoke<ApiResponse>(nameof(Unsubscribe));
        }
    }
}
