namespace QualaNor.Modules.Sync.Host
{
    /// <summary>
    /// Tracks sync sessions currently in progress.
    /// </summary>
    public interface ISyncSessionTracker
    {
        /// <summary>Checks whether a sync session is currently running for the given client server ID.</summary>
        bool ContainsClientServerId(string serverId);
    }
}
