/*
 * Defines the change-log records used in synchronization. The base class identifies the changed
 * entity by its id, full CLR type name and raw key bytes, together with the change type and a
 * numeric ChangeNo. Each subclass adds one detail: the optional client that originated a host
 * change, the client that a full-sync entry belongs to, or a flag marking a pending entry as part
 * of a full sync. Validate requires the id, the type name and the key.
 */
namespace QualaNor.Core.DbModels;

using Sylenix.CS.Attributes;
using Sylenix.Observable.Validation;
using Newtonsoft.Json;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

[JSViewModel]
public class OutboundClientChangeEntry : SyncChangeEntryBase
{
  public OutboundClientChangeEntry()
  {
  }
}

[JSViewModel]
public class HostChangeEntry : SyncChangeEntryBase
{
  public Guid? SyncClientOriginatorId { get; set; }

  [JsonIgnore]
  [Display(nameof(LocalizedText.HostChangeEntry_SyncClientOriginator), typeof(LocalizedText))]
  public virtual SyncClient? SyncClientOriginator { get; set; }
}

[JSViewModel]
public class HostFullSyncChangeEntry : SyncChangeEntryBase
{
  public Guid SyncClientId { get; set; }

  [JsonIgnore]
  public virtual SyncClient SyncClient { get; set; } = null!;
}

[JSViewModel]
public class PendingHostChangeEntry : SyncChangeEntryBase
{
  public bool IsFullSyncEntry { get; set; } = false;
}

public abstract class SyncChangeEntryBase : DbEntity, IValidatableEntity
{
  protected SyncChangeEntryBase()
  {
  }

  [Display(nameof(LocalizedText.SyncChangeEntryBase_EntityId), typeof(LocalizedText))]
  public Guid EntityId { get; set; }

  [Display(nameof(LocalizedText.SyncChangeEntryBase_ChangeType), typeof(LocalizedText))]
  public ChangeType ChangeType { get; set; }

  [Display(nameof(LocalizedText.SyncChangeEntryBase_ChangeNo), typeof(LocalizedText))]
  public long ChangeNo { get; set; }

  [Display(nameof(LocalizedText.SyncChangeEntryBase_EntityClrTypeFullName), typeof(LocalizedText))]
  public string EntityClrTypeFullName { get; set; } = null!;

  /// <summary>
  /// The name is the last dot-separated segment of the full name, so
  /// "QualaNor.Core.DbModels.Sensor" gives "Sensor", and a null full name gives an empty string.
  /// </summary>
  [NotMapped]
  [Display(nameof(LocalizedText.SyncChangeEntryBase_EntityTypeName), typeof(LocalizedText))]
  public string EntityTypeName => EntityClrTypeFullName?.Split('.').LastOrDefault() ?? string.Empty;

  [Display(nameof(LocalizedText.SyncChangeEntryBase_EntityKey), typeof(LocalizedText))]
  public byte[] EntityKey { get; set; } = null!;

  public override string ToString() => $"{EntityTypeName} ({ChangeType})";

  /// <summary>
  /// The checks run in order and throw on the first failure. An empty Guid, a blank type name, or a
  /// null or zero-length key is rejected.
  /// </summary>
  public void Validate()
  {
    if (EntityId == Guid.Empty)
      throw new ValidationException(LocalizedText.SyncChangeEntryBase_Exception_EntityIdRequired);
    if (string.IsNullOrWhiteSpace(EntityClrTypeFullName))
      throw new ValidationException(LocalizedText.SyncChangeEntryBase_Exception_EntityClrTypeFullNameRequired);
    if (EntityKey == null || EntityKey.Length == 0)
      throw new ValidationException(LocalizedText.SyncChangeEntryBase_Exception_EntityKeyRequired);
  }
}
