/*
 * Wraps one syncable entity with its change type, entity id and a byte key, as a typed entry that
 * also works through the non-generic ISyncEntry. Every constructor except the empty one chains
 * into the four-argument form. That form gives each entry a fresh ID and, when no key is supplied,
 * sets the key by calling HashConverter.Sha256Convert on the entity id. Equality and hashing use
 * only EntityId, Entity and ChangeType, so two entries built separately for the same change
 * compare equal.
 */
using Sylenix.Observable.Interfaces;
using Newtonsoft.Json;
using QualaNor.DataIntegration.Converters;
using System;
using System.Collections.Generic;

namespace QualaNor.Core.Sync
{
    public class SyncEntry<TEntity> : ISyncEntry<TEntity>
        where TEntity : ISyncableEntity
    {
        #region Constructors

        /// <summary>
        /// Leaves every property at its default: an empty ID, a null Entity and a null EntityKey.
        /// </summary>
        public SyncEntry()
        { }

        /// <summary>
        /// Reads entity.ID, so the entity must not be null here.
        /// </summary>
        public SyncEntry(TEntity entity, SyncChangeType changeType)
            : this(entity.ID, entity, changeType)
        { }

        public SyncEntry(Guid entityId, TEntity entity, SyncChangeType changeType)
            : this(entityId, entity, HashConverter.Sha256Convert(entityId), changeType)
        { }

        public SyncEntry(TEntity entity, byte[] entityKey, SyncChangeType changeType)
            : this(entity.ID, entity, entityKey, changeType)
        { }

        public SyncEntry(Guid entityId, TEntity entity, byte[] entityKey, SyncChangeType changeType)
        {
            // A new GUID is made per entry, so two entries for the same change differ in ID;
            // Equals ignores ID for that reason.
            this.ID = Guid.NewGuid();
            this.EntityId = entityId;
            this.Entity = entity;
            this.ChangeType = changeType;

            // A null or zero-length key is replaced by Sha256Convert(entityId), so a constructed
            // entry always holds a non-empty key.
            if (entityKey == null || entityKey.Length == 0)
                this.EntityKey = HashConverter.Sha256Convert(entityId);
            else
                this.EntityKey = entityKey;
        }

        #endregion Constructors

        #region Properties

        public Guid ID { get; set; }

        public string SyncProcessorFullName { get; set; }

        public Guid EntityId { get; set; }

        public TEntity Entity { get; set; }

        public byte[] EntityKey { get; set; }

        public SyncChangeType ChangeType { get; set; }

        /// <summary>
        /// Derived from the type argument, so it is left out of JSON output.
        /// </summary>
        [JsonIgnore]
        public Type EntityClrType => typeof(TEntity);

        #endregion Properties

        #region ISyncEntry

        ISyncableEntity ISyncEntry.Entity
        {
            get => this.Entity;
            // Casts to TEntity, so setting an entity of another type through the interface throws
            // InvalidCastException.
            set => this.Entity = (TEntity)value;
        }

        #endregion ISyncEntry

        #region Methods

        /// <summary>
        /// Falls back to the type name when Entity is null, for example "Address (New)".
        /// </summary>
        public override string ToString() => $"{Entity?.ToString() ?? typeof(TEntity).Name} ({ChangeType})";

        /// <summary>
        /// ID, EntityKey and SyncProcessorFullName are ignored, so entries from different
        /// constructors can still compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is SyncEntry<TEntity> syncEntry)
            {
                if (EntityId.Equals(syncEntry.EntityId)
                    && EqualityComparer<TEntity>.Default.Equals(Entity, syncEntry.Entity)
                    && ChangeType.Equals(syncEntry.ChangeType))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Combines the same three fields Equals compares, keeping equal entries at equal hash
        /// codes.
        /// </summary>
        public override int GetHashCode() => HashCode.Combine(EntityId, Entity, ChangeType);

        #endregion Methods
    }
}
