using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;
using System;
using System.Linq;

namespace QualaNor.Modules.SyncQueueing.Extensions;

/// <summary>
/// Provides extension methods for querying outbound synchronization queues for conflicting change entries based on
/// entity type, change type, and entity identifiers.
/// </summary>
/// <remarks>These extensions are intended for use with queryable collections of outbound client change
/// entries, enabling efficient retrieval of the oldest entry that conflicts with a given host change payload.
/// </remarks>
public static class SyncClientOutboundQueueExtensions
{
    /// <summary>
    /// Retrieves the oldest outbound client change entry that conflicts with the specified host change payload.
    /// </summary>
    /// <param name="queue">The collection of outbound client change entries to search for conflicts.</param>
    /// <param name="hostChangePayload">The host change payload describing the entity and change type to check for conflicts.</param>
    /// <returns>The oldest conflicting <see cref="OutboundClientChangeEntry"/> if a conflict exists; otherwise, <see
    /// langword="null"/> if no conflict is found.</returns>
    public static OutboundClientChangeEntry? GetConflictingClientEntry(this IQueryable<OutboundClientChangeEntry> queue,
        SyncChangePayload hostChangePayload)
    {
        ArgumentNullException.ThrowIfNull(queue);
        ArgumentNullException.ThrowIfNull(hostChangePayload);

        if (hostChangePayload.ChangeEntry is null)
        {
            throw new ArgumentException("Host change payload must contain a change entry.", nameof(hostChangePayload));
        }

        // Only entries for the same CLR type are compared, so equal ids on different types never
        // conflict.
        var matchingEntriesQueue = queue.Where(m => m.EntityClrTypeFullName == hostChangePayload.ChangeEntry.EntityClrTypeFullName);

        // For inserts, also match inserted client entries by entity key as the entity id may differ between host and client.
        //If there is a message that was last inserted and now changed to delete, the entity key will still match and the entity key changes will be included in the dequeue as a delete that will effectively take precedence over the contents of the update message that just ran.
        if (hostChangePayload.ChangeEntry.ChangeType == ChangeType.Insert)
        {
            // && binds tighter than ||, so this reads (insert with the same key) or (any change
            // type with the same id).
            matchingEntriesQueue = matchingEntriesQueue.Where(m => m.ChangeType == ChangeType.Insert && m.EntityKey == hostChangePayload.ChangeEntry.EntityKey || m.EntityId == hostChangePayload.ChangeEntry.EntityId);
        }
        else
        {
            matchingEntriesQueue = matchingEntriesQueue.Where(m => m.EntityId == hostChangePayload.ChangeEntry.EntityId);
        }

        // The lowest ChangeNo is the oldest entry, so later conflicting entries for the same
        // record are not returned here.
        var entityInfo = matchingEntriesQueue
            .OrderBy(m => m.ChangeNo)
            .FirstOrDefault();

        return entityInfo;
    }
}
