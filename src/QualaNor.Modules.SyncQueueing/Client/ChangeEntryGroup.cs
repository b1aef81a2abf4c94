/*
 * Holds a set of sync change entries together with an entity id, a byte-array key and a lowest and
 * highest change number; subclasses fix the entry type.
 */
using System;
using System.Collections.Generic;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.ConflictResolution.Abstractions;
using QualaNor.Modules.SyncQueueing.Messages;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;

namespace QualaNor.Modules.SyncQueueing.Client
{

public abstract class ChangeEntryGroup<TSyncChangeEntryBase> where TSyncChangeEntryBase : SyncChangeEntryBase, new()
{
public Guid EntityId { get; set; }
public byte[] EntityKey { get; set; }

public long MinChangeNo { get; set; }
public long MaxChangeNo { get; set; }

public IEnumerable<TSyncChangeEntryBase> Changes { get; set; }

}

}
