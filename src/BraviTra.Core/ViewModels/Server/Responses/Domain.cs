/*
 * Describes a domain: its name, host and sync URLs, TLS and sync settings, audit and sync
 * timestamps, soft-delete state and the live state of its hub connection. Only Name and
 * ClientToHostConnectionState raise change notifications; all the other properties are plain
 * auto-properties.
 */
using BraviTra.Core.Net;
using BraviTra.Core.ViewModels.Server.Abstract;
using Microsoft.AspNetCore.SignalR.Client;
using System;

namespace BraviTra.Core.ViewModels.Server.Responses {
  public class Domain : Entity {
    #region Variables

    string? name;
    HubConnectionState? clientToHostConnectionState;

    #endregion

    #region Properties

    public string? Name { get => name; set => SetProperty(ref name, value); }
    public string? DomainName { get; set; }
    public string? SyncHostUrl { get; set; }

    public string? StyleSheetUrl { get; set; }

    public TlsCertificateMode CertificateMode { get; set; }

    public string? CertificateSubjectName { get; set; }

    public bool RequireHttpsConnection { get; set; }

    public TimeSpan? SyncInterval { get; set; }


    /// <summary>
    /// `new` hides Entity.ID with a plain property. Code that sees the object as Entity reads the
    /// random id set by the base constructor, while code typed as Domain reads this one. This one
    /// starts at its default and raises no notification.
    /// </summary>
    public new Guid ID { get; set; }

    public DateTimeOffset DateCreated { get; set; }

    public DateTimeOffset DateModified { get; set; }

    public DateTimeOffset DateSyncCreated { get; set; }

    public DateTimeOffset DateSyncModified { get; set; }

    public Guid? SyncSourceCreatedId { get; set; }

    public Guid? SyncSourceModifiedId { get; set; }


    public bool IsDeleted { get; set; }
    public DateTimeOffset? DateDeleted { get; set; }

    /// <summary>
    /// Uses the SignalR client's connection state. It is null until a state is set.
    /// </summary>
    public HubConnectionState? ClientToHostConnectionState { get => clientToHostConnectionState; set => SetProperty(ref clientToHostConnectionState, value); }

    #endregion
  }
}
