/*
 * Tracks a remote synchronization client: its machine and version details, pending and failure
 * counts, the last host change number, and its connection timestamps. IsConnected is derived from
 * the connect and disconnect dates through a translatable expression, so queries and in-memory
 * code agree on it. Validate requires the machine name, the application version and the EF
 * migration id.
 */
namespace QualaNor.Core.DbModels;

using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.Linq.Translations;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

[JSViewModel]
[Display(nameof(LocalizedText.SyncClient), typeof(LocalizedText))]
[CollectionDisplay(nameof(LocalizedText.SyncClients), typeof(LocalizedText))]
public class SyncClient : DbEntity, IValidatableEntity
{
  /// <summary>
  /// The &amp;&amp; binds tighter than the ||. A client that has never disconnected counts as
  /// connected even with no connect date. Otherwise it counts as connected only when it connected
  /// after its last disconnect. For example, a disconnect at 10:00 followed by a connect at 10:05
  /// gives true, and a connect at 09:00 followed by a disconnect at 10:00 gives false.
  /// </summary>
  private static readonly CompiledExpression<SyncClient, bool> isConnectedExpression =
      DefaultTranslationOf<SyncClient>.Property(m => m.IsConnected)
        .Is(syncClient => !syncClient.DateDisconnected.HasValue || syncClient.DateConnected.HasValue && syncClient.DateConnected > syncClient.DateDisconnected);

  [Display(nameof(LocalizedText.SyncClient_MachineName), typeof(LocalizedText))]
  public string? MachineName { get; set; }

  [Display(nameof(LocalizedText.SyncClient_ApplicationVersion), typeof(LocalizedText))]
  public string? ApplicationVersion { get; set; }

  [Display(nameof(LocalizedText.SyncClient_EfMigrationId), typeof(LocalizedText))]
  public string? EfMigrationId { get; set; }

  [Display(nameof(LocalizedText.SyncClient_PendingClientChangesCount), typeof(LocalizedText))]
  public int PendingClientChangesCount { get; set; }

  [Display(nameof(LocalizedText.SyncClient_UnresolvedFailureCount), typeof(LocalizedText))]
  public int UnresolvedFailureCount { get; set; }

  [Display(nameof(LocalizedText.SyncClient_LastHostChangeNo), typeof(LocalizedText))]
  public long? LastHostChangeNo { get; set; }

  [JsonIgnore]
  [Display(nameof(LocalizedText.SyncClient_SyncOccurrences), typeof(LocalizedText))]
  public virtual ICollection<SyncOccurrence>? SyncOccurrences { get; set; }

  [Display(nameof(LocalizedText.SyncClient_IsSyncAllowed), typeof(LocalizedText))]
  public bool IsSyncAllowed { get; set; } = true;

  [Display(nameof(LocalizedText.SyncClient_DateDisconnected), typeof(LocalizedText))]
  public DateTimeOffset? DateDisconnected { get; set; }

  [Display(nameof(LocalizedText.SyncClient_DateConnected), typeof(LocalizedText))]
  public DateTimeOffset? DateConnected { get; set; }

  public HttpTransportType? TransportType { get; set; }
  public FullSyncQueueStatus FullSyncQueueStatus { get; set; }

  /// <summary>
  /// The value is computed from the two dates each time it is read and is not stored.
  /// </summary>
  [Display(nameof(LocalizedText.SyncClient_IsConnected), typeof(LocalizedText))]
  public bool IsConnected => isConnectedExpression.Evaluate(this);

  public override string? ToString() => MachineName;

  /// <summary>
  /// The three required strings are checked in order, and null, empty or whitespace-only values
  /// throw the matching localized ValidationException.
  /// </summary>
  public void Validate()
  {
    if (string.IsNullOrWhiteSpace(MachineName))
      throw new ValidationException(LocalizedText.SyncClient_Exception_MachineNameRequired);
    if (string.IsNullOrWhiteSpace(ApplicationVersion))
      throw new ValidationException(LocalizedText.SyncClient_Exception_ApplicationVersionRequired);
    if (string.IsNullOrWhiteSpace(EfMigrationId))
      throw new ValidationException(LocalizedText.SyncClient_Exception_EfMigrationIdRequired);
  }
}
