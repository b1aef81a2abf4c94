/*
 * Base for sync managers that work through a single CoreDbContext whose auth context is limited to
 * one domain. The constructor rejects any other scope and builds the processor set once. A static
 * helper marks every occurrence still in the Running state as Cancelled and saves the change.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Sync.Processors.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;

namespace QualaNor.Core.Sync.Abstractions;

public abstract class SyncManager
{
    protected readonly CoreDbContext db;

    protected SyncManager(CoreDbContext dbContext)
    {
        if (dbContext is null)
        {
            throw new ArgumentNullException(nameof(dbContext));
        }

        // NoAccess is tested first so that it raises UnauthorizedAccessException rather than the
        // ArgumentException below.
        if (dbContext.Auth?.Equals(AuthContext.NoAccess) == true)
        {
            throw new UnauthorizedAccessException("Unable to authorise sync manager.");
        }

        // Domain-level access means an auth context exists, it isn't a system admin, it has a
        // DomainId, and its customer and facility ids are empty. Example: DomainId 5 with a
        // CustomerId set is rejected.
        if (
            dbContext.Auth is null
            || dbContext.Auth.IsSystemAdmin
            || !dbContext.Auth.DomainId.HasValue
            || !dbContext.Auth.CustomerId.IsNullOrEmpty()
            || !dbContext.Auth.FacilityId.IsNullOrEmpty()
        )
        {
            throw new ArgumentException("The database context must have domain-level access.", nameof(dbContext));
        }

        db = dbContext;
        // ToArray fixes the dependency order once for this manager's lifetime.
        Processors = DbSetSyncProcessorFactory.BuildProcessors(dbContext).ToArray();
    }

    public virtual string? CurrentMigrationId => db.GetLastSqliteMigration();

    public IReadOnlyCollection<DbSetSyncProcessor> Processors { get; }

    /// <summary>
    /// Clears the any running synchronize occurrences.
    /// </summary>
    /// <param name="dbContext">The database context.</param>
    public static void ClearAnyRunningSyncOccurrences(CoreDbContext dbContext)
    {
        var runningSyncOccurrences = dbContext.SyncOccurrences.Where(m => m.SyncState == SyncState.Running);
        foreach (var item in runningSyncOccurrences)
        {
            item.SyncState = SyncState.Cancelled;
            item.ErrorMessage = LocalizedText.SyncManager_SyncOccurrenceCancelledOnStartUp;
        }

        // A single SaveChanges commits all the cancellations together.
        dbContext.SaveChanges();
    }
}
