/*
 * Models a domain record that carries display settings, TLS certificate options and the settings a
 * sync client uses to reach a sync host. The ISyncConfig members map existing fields: ID, the
 * parsed SyncHostUrl and SyncHostAccessToken. Validate applies its rules in a fixed order and
 * throws a ValidationException at the first one that fails. DefaultDomain is a single static
 * instance shared by every caller.
 */
using System;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Core.Sync.Interfaces;
using QualaNor.Observable.Models;
using static QualaNor.Core.Resources.LocalizedText;

namespace QualaNor.Core.DbModels;

[JSViewModel]
public class Domain: DbEntity, IValidatableEntity, ISyncConfig, ISyncClientConnectionInfo
{
    public string Name { get; set; }
    public string DomainName { get; set; }
    public string StyleSheetUrl { get; set; }
    public TlsCertificateMode CertificateMode { get; set; }
    public string CertificateSubjectName { get; set; }
    public bool RequireHttpsConnection { get; set; }
    
    /// <summary>
    /// The setter is private, but JsonProperty lets Newtonsoft.Json set this value when
    /// deserializing.
    /// </summary>
    [JsonProperty]
    public bool IsDefault { get; private set; }
    
    public string LicenseKey { get; set; }
    
    [Display(nameof(Domain_SyncHostUrl), typeof(LocalizedText))]
    public string SyncHostUrl { get; set; }
    
    [Display(nameof(Domain_SyncClientToHostConnectionState), typeof(LocalizedText))]
    public HubConnectionState? ClientToHostConnectionState { get; set; }
        
    [Display(nameof(Domain_HostDisconnectionDate), typeof(LocalizedText))]
    public DateTimeOffset? HostDateDisconnected { get; set; }
        
    [Display(nameof(Domain_HostConnectionDate), typeof(LocalizedText))]
    public DateTimeOffset? HostDateConnected { get; set; }
    
    /// <summary>
    /// For example, Name "Main" with DomainName "a.example" gives "Main (a.example)"; a null or
    /// empty DomainName gives just "Main".
    /// </summary>
    public string DisplayName => string.IsNullOrEmpty(DomainName) ? Name : $"{Name} ({DomainName})";

    public string SyncHostAccessToken { get; set; }
    public string SyncHostCertificateThumbprint { get; set; }
    
    [Display(nameof(Domain_SyncInterval), typeof(LocalizedText))]
    public TimeSpan? SyncInterval { get; set; }
    public Guid? ClientSyncId { get; set; }
    public bool IsClientOffline { get; set; }
    Guid ISyncConfig.DomainId => ID; // Domain ID for sync
    /// <summary>
    /// Null and empty both map to null, so the Uri constructor never sees an empty string.
    /// </summary>
    Uri ISyncConfig.SyncHostUri => string.IsNullOrEmpty(SyncHostUrl) ? null : new Uri(SyncHostUrl);
    string ISyncConfig.ApiKey => SyncHostAccessToken; // the token the client logs in to the host with

    [Display(nameof(Domain_SyncMode), typeof(LocalizedText))]
    public SyncMode SyncMode { get; set; }

    [Display(nameof(Domain_FullSyncQueueStatus), typeof(LocalizedText))]
    public FullSyncQueueStatus FullSyncQueueStatus { get; set; }

    public override string ToString()
        => DisplayName;
    
    /// <summary>
    /// Callers need to run this before relying on the sync interface members, since the Uri
    /// constructor there assumes the URL was already checked.
    /// </summary>
    public void Validate()
    {
        if (string.IsNullOrWhiteSpace(Name))
            throw new ValidationException(LocalizedText.Domain_ValidationException_NameRequired);

        // Custom mode needs a subject name. Self-signed mode must leave it null, although an empty
        // string still passes that check.
        if (CertificateMode == TlsCertificateMode.Custom && string.IsNullOrEmpty(CertificateSubjectName))
            throw new ValidationException(LocalizedText.Domain_ValidationException_CertificateSubjectNameRequired);
        
        if (CertificateMode == TlsCertificateMode.SelfSigned && CertificateSubjectName != null)
            throw new ValidationException(LocalizedText.Domain_ValidationException_InvalidCertificateSubjectName);


        if (SyncHostUrl != null)
        {
            Uri.TryCreate(SyncHostUrl, UriKind.Absolute, out var uri);

            if (uri == null || uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
                throw new ValidationException(LocalizedText.Domain_ValidationException_InvalidSyncHostUrl);
        }

        // The three sync client fields are all-or-nothing. Setting only SyncHostAccessToken, for
        // example, enters this block and then fails the inner check.
        if (SyncHostUrl != null || !string.IsNullOrEmpty(SyncHostAccessToken) || ClientSyncId != null)
        {
            if (SyncHostUrl == null || string.IsNullOrEmpty(SyncHostAccessToken) || ClientSyncId == null)
                throw new ValidationException(LocalizedText.Domain_ValidationException_InvalidSyncConfiguration);
        }
        
        // An empty SyncHostUrl counts as missing here. A non-empty one has already passed the
        // scheme check above.
        if (SyncInterval != null && string.IsNullOrEmpty(SyncHostUrl))
            throw new ValidationException(LocalizedText.Domain_ValidationException_SyncHostUrlRequiredWhenSyncIntervalDefined);
    }

    public const string DEFAULT_SITE_URL = "demo.sample-site.example";
    /// <summary>
    /// The object initializer can set IsDefault because it runs inside the class. The Guid.Empty
    /// ID, together with IsDefault, marks this instance.
    /// </summary>
    public static readonly Domain DefaultDomain = new()
    {
        Name = "Default",
        DomainName = "",
        ID = Guid.Empty,
        StyleSheetUrl = "",
        IsDefault = true
    };
}
