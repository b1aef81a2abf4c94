using QualaNor.Core.DbModels;

namespace QualaNor.Modules.SyncQueueing.Extensions;

/// <summary>
/// Provides extension methods for converting <see cref="EntityInfo"/> instances into change entry objects.
/// </summary>
public static class EntityInfoExtensions
{
    /// <summary>
    /// Creates a new change entry of the specified type populated with values from the provided entity information.
    /// </summary>
    /// <typeparam name="TSyncChangeEntry">The type of change entry to create. Must inherit from <see cref="SyncChangeEntryBase"/> and provide a public
    /// parameterless constructor.</typeparam>
    /// <param name="entityInfo">The entity information used to initialize the change entry.</param>
    /// <returns>A new instance of <typeparamref name="TSyncChangeEntry"/> with properties set from the specified entity
    /// information.</returns>
    public static TSyncChangeEntry AsChangeEntry<TSyncChangeEntry>(this EntityInfo entityInfo)
        where TSyncChangeEntry : SyncChangeEntryBase, new()
    {
        // The entity data itself is not copied; only the identifying metadata and change number go
        // into the entry.
        return new TSyncChangeEntry
        {
            ChangeType = entityInfo.ChangeType,
            EntityId = entityInfo.EntityId,
            EntityClrTypeFullName = entityInfo.EntityClrTypeFullName,
            ChangeNo = entityInfo.ChangeNo,
            EntityKey = entityInfo.EntityKey,
        };
    }
}
