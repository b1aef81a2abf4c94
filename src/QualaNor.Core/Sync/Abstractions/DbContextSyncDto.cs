/*
 * Keeps a set of sync entries and lets callers pick out the entries that belong to one processor,
 * or summarise them by entity type. Both public filter overloads reduce the processor to a runtime
 * Type and share one private lookup. That lookup compares each entry's stored processor full name
 * with Type.FullName, so an entry matches only the exact class named, not a base class.
 */
using System.Text.Json.Serialization;
using Sylenix.Linq;
using QualaNor.Core.Sync.Processors.Abstractions;

namespace QualaNor.Core.Sync.Abstractions;

/// <summary>
/// Class DbContextSyncDto.
/// </summary>
public abstract class DbContextSyncDto
{
    #region Properties

    /// <summary>
    /// Gets the entries.
    /// </summary>
    /// <value>The entries.</value>
    public IReadOnlyCollection<ISyncEntry>? Entries { get; set; }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Gets the synchronise changes.
    /// </summary>
    /// <param name="processor">The processor.</param>
    /// <returns>IEnumerable&lt;ISyncEntry&gt;.</returns>
    public IEnumerable<ISyncEntry> GetDbSetSyncChanges(DbSetSyncProcessor processor)
    {
        if (processor is null)
        {
            throw new ArgumentNullException(nameof(processor));
        }

        // GetType gives the runtime class, so a derived processor instance matches only entries
        // recorded under the derived class's full name.
        var processorType = processor.GetType();
        return GetDbSetSyncChanges(processorType);
    }

    /// <summary>
    /// Gets the synchronise changes.
    /// </summary>
    /// <typeparam name="TDbSetSyncProcessor">The type of the t database set synchronize processor.</typeparam>
    /// <returns></returns>
    public IEnumerable<ISyncEntry> GetDbSetSyncChanges<TDbSetSyncProcessor>()
        where TDbSetSyncProcessor : DbSetSyncProcessor
    {
        return GetDbSetSyncChanges(typeof(TDbSetSyncProcessor));
    }

    private IEnumerable<ISyncEntry> GetDbSetSyncChanges(Type processorType)
    {
        // A null Entries yields an empty sequence rather than null. The name match is an exact,
        // case-sensitive string comparison.
        return Entries?.Where(m => m.SyncProcessorFullName == processorType.FullName) ?? [];
    }

    public string GetSummary()
    {
        // Null Entries is treated as empty, so no lines are produced. Example: for one New and one
        // Delete entry of an entity class Asset, the line reads "Asset - 1 new, 0 modified, 1
        // deleted". Type.Name leaves out the namespace, and a change type other than these three
        // adds to none of the counts.
        return (Entries ?? [])
            .GroupBy(entry => entry.EntityClrType)
            .Select(group => new
            {
                EntityType = group.Key,
                NewCount = group.Count(m => m.ChangeType == SyncChangeType.New),
                ModifyCount = group.Count(m => m.ChangeType == SyncChangeType.Modify),
                DeleteCount = group.Count(m => m.ChangeType == SyncChangeType.Delete),
            })
            .Select(m => $"{m.EntityType.Name} - {m.NewCount} new, {m.ModifyCount} modified, {m.DeleteCount} deleted")
            .StringJoin(Environment.NewLine);
    }
    #endregion Methods
}
