/*
 * Compares two sync configurations by the eight settings that define a sync connection: domain,
 * host access token, URL, certificate thumbprint, interval, client sync id, offline flag and sync
 * mode.
 */
using QualaNor.Core.Sync.Interfaces;

namespace QualaNor.Modules.SyncQueueing.Client;

public sealed class SyncConfigComparer : IEqualityComparer<ISyncConfig>
{
    public bool Equals(ISyncConfig? x, ISyncConfig? y)
    {
        // Same reference, including both null, counts as equal before any property is read.
        if (ReferenceEquals(x, y))
        {
            return true;
        }

        if (x is null || y is null)
        {
            return false;
        }

        return
            x.DomainId == y.DomainId
            && string.Equals(x.SyncHostAccessToken, y.SyncHostAccessToken)
            && string.Equals(x.SyncHostUrl, y.SyncHostUrl)
            && string.Equals(x.SyncHostCertificateThumbprint, y.SyncHostCertificateThumbprint)
            && x.SyncInterval == y.SyncInterval
            && x.ClientSyncId == y.ClientSyncId
            && x.IsClientOffline == y.IsClientOffline
            && x.SyncMode == y.SyncMode;
    }

    /// <summary>
    /// Combines the same eight properties compared in Equals, so equal configurations hash alike.
    /// Unlike Equals, it does not check for null.
    /// </summary>
    public int GetHashCode(ISyncConfig obj) => HashCode.Combine(obj.DomainId, obj.SyncHostAccessToken, obj.SyncHostUrl, obj.SyncHostCertificateThumbprint, obj.SyncInterval, obj.ClientSyncId, obj.IsClientOffline, obj.SyncMode);

    public static readonly SyncConfigComparer Instance = new();
}
