/*
 * Names of the headers that identify a sync connection: server, client and domain IDs, machine
 * name, application version and EF migration ID.
 */
namespace QualaNor.Modules.SyncQueueing.Host;

public static class SyncConnectionHeaders
{
    public const string SYNC_SERVER_ID = "syncServerId";
    public const string SYNC_CLIENT_ID = "syncClientId";
    public const string SYNC_DOMAIN_ID = "syncDomainId";
    public const string SYNC_MACHINE_NAME = "machineName";
    public const string SYNC_APPLICATION_VERSION = "appVersion";
    public const string SYNC_EF_MIGRATION_ID = "efMigrationId";
}
