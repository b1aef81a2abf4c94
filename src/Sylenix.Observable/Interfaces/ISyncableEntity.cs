using System;

namespace Sylenix.Observable.Interfaces
{
    /// <summary>
    /// Represents an object that can be sychronised with a remote data store.
    /// </summary>
    public interface ISyncableEntity
    {
        /// <summary>
        /// Assigned locally on creation.
        /// </summary>
        Guid ID { get; set; }

        /// <summary>
        /// The date locally when the object was created.
        /// </summary>
        DateTimeOffset DateCreated { get; set; }

        /// <summary>
        /// The date locally when the object was last modified.
        /// </summary>
        DateTimeOffset DateModified { get; set; }

        /// <summary>
        /// The date remotely when the object was created on a remote data store..
        /// </summary>
        DateTimeOffset DateSyncCreated { get; set; }

        /// <summary>
        /// The date remotely when the object was last modified on a remote data store.
        /// </summary>
        DateTimeOffset DateSyncModified { get; set; }

        /// <summary>
        /// Depending on the provider, this is the ID of the remote data store user account that
        /// created this version if it.
        /// </summary>
        Guid? SyncSourceCreatedId { get; set; }

        /// <summary>
        /// The ID of the remote data store user account that last modified this version of it.
        /// </summary>

        Guid? SyncSourceModifiedId { get; set; }
    }
}
