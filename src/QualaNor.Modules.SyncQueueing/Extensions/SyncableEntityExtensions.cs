using Sylenix.Observable.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding;

namespace QualaNor.Modules.SyncQueueing.Extensions;

/// <summary>
/// Provides extension methods for enhancing the functionality of syncable entity objects, such as generating sync change
/// entries.
/// </summary>
/// <remarks>These extensions are typically used to facilitate entity synchronization and change tracking
/// scenarios within qualanor systems. They simplify the process of converting entity instances into sync change
/// entry records, which can be stored or transmitted for change management purposes.</remarks>
public static class SyncableEntityExtensions
{
    /// <summary>
    /// Creates a synchronization change entry record for the specified syncable entity using the provided key builder.
    /// </summary>
    /// <remarks>This method encapsulates the creation of a synchronization change log entry, which is used
    /// to track changes for synchronization purposes. The generated key approximates the entity's unique key
    /// and can be used to correlate changes across systems.</remarks>
    /// <typeparam name="TSyncChangeEntryBase">The type representing the base of the synchronization change entry
    /// to be created.</typeparam>
    /// <param name="entity">The instance of the object whose change will be recorded for synchronization purposes.</param>
    /// <param name="dbContext">The database context used for entity key building and table insertion.</param>
    /// <param name="keyBuilderFactory">The sync entity key builder factory used to resolve the entity keys.</param>
    /// <param name="changeType">The type of change to record for the synchronization event.</param>
    /// <returns>A new instance of TSyncChangeEntryBase containing the change metadata, including the change type, entity CLR
    /// type, entity ID, and the built entity key which is an approximation of the entity key.</returns>

    public static TSyncChangeEntryBase CreateSyncChangeEntry<TSyncChangeEntryBase>(this ISyncableEntity entity,
        CoreDbContext dbContext,
        ISyncEntryKeyBuilderFactory keyBuilderFactory,
        ChangeType changeType)
        where TSyncChangeEntryBase : SyncChangeEntryBase, new()
    {
        // The runtime type is used, so a derived or proxy class gets its own key builder and its
        // own full name in the entry.
        var entityType = entity.GetType();

        var keyBuilder = keyBuilderFactory.GetKeyBuilder(entityType);
        var key = keyBuilder.GenerateEntityKey(dbContext, entity);

        // ChangeNo is left at its default here, unlike AsChangeEntry, so the caller must set it
        // before the entry is ordered.
        return new TSyncChangeEntryBase
        {
            ChangeType = changeType,
            EntityClrTypeFullName = entityType.FullName,
            EntityId = entity.ID,
            EntityKey = key, //Approximate the entity key once it is sorted the key will be updated to the actual entity key
        };
    }
}
