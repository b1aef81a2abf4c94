using System;

namespace QualaNor.Core.Sync.Interfaces;

/// <summary>
/// A sync client's connection to its sync host (implemented by Domain).
/// </summary>
public interface ISyncConfig
{
    Guid DomainId { get; }
    string SyncHostUrl { get; }
    Uri SyncHostUri { get; }
    string SyncHostAccessToken { get; }
    string ApiKey { get; }
    string SyncHostCertificateThumbprint { get; }
    TimeSpan? SyncInterval { get; }
    Guid? ClientSyncId { get; }
    bool IsClientOffline { get; }
    SyncMode SyncMode { get; }
}
