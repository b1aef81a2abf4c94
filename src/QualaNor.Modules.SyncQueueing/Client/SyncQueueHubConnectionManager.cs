/*
 * Sets up the SignalR connection to SyncQueueHub for one sync client. Before any connection is
 * made, it sends headers identifying the client, domain, machine, app version, server and the
 * latest local database migration.
 */
using System;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Core.NewSyncConcept;
using QualaNor.Core.Sync;
using QualaNor.Core.Sync.Interfaces;
using QualaNor.Modules.SyncQueueing.Host;

namespace QualaNor.Modules.SyncQueueing.Client;

public class SyncQueueHubConnectionManager : HubConnectionManager<SyncQueueHub>
{
    public readonly ISyncConfig SyncConfig;

    public SyncQueueHubConnectionManager(ISyncConfig syncConfig, Uri serverUri, string certificateThumbprint, string authState)
        : base(serverUri, certificateThumbprint, authState)
    {
        SyncConfig = syncConfig;
        // The ids are sent as strings through ToString, so the receiving side gets their text
        // form.
        connectionOptions.Headers.Add("syncClientId", syncConfig.ClientSyncId.ToString());
        connectionOptions.Headers.Add("syncDomainId", syncConfig.DomainId.ToString());
        connectionOptions.Headers.Add("machineName", Environment.MachineName);
        connectionOptions.Headers.Add("appVersion", LicenseInfo.None.ApplicationVersion);
        connectionOptions.Headers.Add("syncServerId", HostSyncManager.ServerId);

        // Opens a short-lived context with full domain access only to read the last SQLite
        // migration id, which is then sent as a header.
        using (var db = new CoreDbContext(AuthContext.GetFullDomainAccess(syncConfig.DomainId)))
        {
            var lastMigrationId = db.GetLastSqliteMigration();
            connectionOptions.Headers.Add("efMigrationId", lastMigrationId);
        }
    }
}
