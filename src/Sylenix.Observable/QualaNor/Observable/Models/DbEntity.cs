/*
 * Base for entities implementing ISyncableEntity. Every new instance gets a random Guid ID, which
 * the mapping attribute marks as not database-generated. It also holds creation, modification,
 * sync-source and soft-deletion fields.
 */
using System;
using Sylenix.CS.Models;
using Sylenix.Observable.Interfaces;
using System.ComponentModel.DataAnnotations.Schema;

namespace QualaNor.Observable.Models
{
    public abstract class DbEntity : ISyncableEntity
    {
        protected DbEntity()
        {
            // Set in the constructor, so the ID exists before the entity is first saved.
            this.ID = Guid.NewGuid();
        }

        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid ID { get; set; }

        public DateTimeOffset DateCreated { get; set; }
        public DateTimeOffset DateModified { get; set; }
        public DateTimeOffset DateSyncCreated { get; set; }
        public DateTimeOffset DateSyncModified { get; set; }
        public Guid? SyncSourceCreatedId { get; set; }
        public Guid? SyncSourceModifiedId { get; set; }
        public bool IsDeleted { get; set; }
        public DateTimeOffset? DateDeleted { get; set; }
    }
}
