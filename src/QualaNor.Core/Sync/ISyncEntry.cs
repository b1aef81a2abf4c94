/*
 * A sync entry couples a change type with the entity it affects. That entity is identified by a
 * settable EntityId and by a read-only EntityClrType and EntityKey bytes. The entry also records
 * its sync processor by full name as a string.
 */
using Sylenix.Observable.Interfaces;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using System;
using System.Reflection.Emit;

namespace QualaNor.Core.Sync;
public interface ISyncEntry
{
    Guid ID { get; set; }
    string SyncProcessorFullName { get; set; }
    SyncChangeType ChangeType { get; set; }    
    ISyncableEntity Entity { get; set; }
    Guid EntityId { get; set; }
    Type EntityClrType { get; }
    byte[] EntityKey { get; }
}
