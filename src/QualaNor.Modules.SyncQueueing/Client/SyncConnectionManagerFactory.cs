/*
 * Delegate that builds a connection manager for one sync configuration.
 */
using QualaNor.Core.Sync.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Client;

public delegate SyncConnectionManager SyncConnectionManagerFactory(ISyncConfig syncConfig);
