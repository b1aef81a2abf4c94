using Sylenix.CS.Universal.Concurrency;
using Sylenix.Linq;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using QualaNor.Core.Database;
using QualaNor.Core.Database.SavePipeline;
using QualaNor.Core.Database.SavePipeline.Middleware;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.DoseSummaries;
using QualaNor.Core.Extensions;
using QualaNor.Modules.IssueReturn.SavePipeline.Middleware;
using QualaNor.Modules.SyncQueueing.EntityKeyBuilding;
using QualaNor.Modules.SyncQueueing.Messages.Abstractions;
using QualaNor.Modules.SyncQueueing.Options;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace QualaNor.Modules.SyncQueueing.Extensions;

/// <summary>
/// Provides extension methods for enabling or disabling change tracking behavior for a database context.
/// </summary>
/// <remarks>Use these extension methods to control automatic change detection for a <see
/// cref="CoreDbContext"/> instance. Disabling change tracking can improve performance for bulk data operations or
/// scenarios where manual change management is required. Remember to re-enable tracking as needed to ensure data
/// consistency and proper change handling.</remarks>
public static partial class DbContextExtensions
{
    /// <summary>
    /// Disables automatic change detection for the specified <see cref="CoreDbContext"/> instance.
    /// </summary>
    /// <remarks>
    /// Use this method when you have specific business rules which means the sync change tracking middleware cannot determine changes obsoleting the records in the SyncChangeEntries table
    /// that causes the entities enqueued for sending to be pushed back instead of new change entries.
    /// Disabling automatic change detection can improve performance in scenarios where you are performing bulk data updates
    /// and have manually indicated which entities are Added, Modified or Deleted.
    /// </remarks>
    /// <param name="dbContext">The <see cref="CoreDbContext"/> for which to disable change detection. Cannot be null.</param>
    public static void DisableSyncChangeTracking(this CoreDbContext dbContext)
    {
        // Any(out ...) both tests for the middleware and hands back the first match, so only the
        // first SyncChangeTrackingMiddleware in the pipeline is switched off.
        if (dbContext.SaveChangesPipeline.Middlewares
            .OfType<SyncChangeTrackingMiddleware>()
            .Any(out var syncMiddleware) is false)
        {
            throw new InvalidOperationException("The save pipeline does not contain the SyncChangeTrackingMiddleware, which is required for processing sync changes. Ensure that the SyncChangeTrackingMiddleware is registered in the save pipeline.");
        }

        // This flips a flag on the middleware's own options, so it stays off for every later save
        // through this context until something sets it back.
        syncMiddleware.Options.AutoDetectChangesEnabled = false;
    }

    /// <summary>
    /// Disables middleware responsible for processing dose summaries and activity dose summaries in the specified <see
    /// cref="CoreDbContext"/>.
    /// </summary>
    /// <remarks>
    /// Use this method when you have specific business rules which means the dose summary middlewares cannot determine changes obsoleting the records in the DoseSummaries and ActivityDoseSummaries tables
    /// and you want to manually handle dose summaries.
    /// </remarks>
    /// <param name="dbContext">The <see cref="CoreDbContext"/> instance for which dose summary middleware should be disabled. Cannot be null.</param>
    public static void DisableDoseSummaryMiddleware(this CoreDbContext dbContext)
    {
        // Both middlewares are looked up before either is changed, so a missing one throws without
        // leaving the other half disabled.
        if (dbContext.SaveChangesPipeline.Middlewares
            .OfType<DoseSummaryMiddleware>()
            .Any(out var doseSummaryMiddleware) is false)
        {
            throw new InvalidOperationException("The save pipeline does not contain the DoseSummaryMiddleware, which is required for processing dose summaries. Ensure that the DoseSummaryMiddleware is registered in the save pipeline.");
        }

        if (dbContext.SaveChangesPipeline.Middlewares
            .OfType<ActivityDoseSummaryMiddleware>()
            .Any(out var activityDoseSummaryMiddleware) is false)
        {
            throw new InvalidOperationException("The save pipeline does not contain the ActivityDoseSummaryMiddleware, which is required for processing activity dose summaries. Ensure that the ActivityDoseSummaryMiddleware is registered in the save pipeline.");
        }

        // Only the first instance of each middleware type is disabled; the flags are not restored
        // by this method.
        doseSummaryMiddleware.Options.IsEnabled = false;
        activityDoseSummaryMiddleware.Options.IsEnabled = false;
    }

    /// <summary>
    /// Finds the entity in the database that corresponds to the specified change entry.
    /// </summary>
    /// <remarks>
    /// This method is used to locate the relevant entity based on the information contained in the syncchange payload, which can be useful for operations such updates or deletions. Ensure that the change entry's metadata (such as the entity's CLR type and identifier) is correctly populated so that the method can accurately identify and retrieve the corresponding entity from the database.</remarks>
    /// <param name="dbContext">The <see cref="DbContext"/> instance to use for searching the entity.</param>
    /// <param name="changeEntry">The <see cref="SyncChangeEntryBase"/> containing the metadata for the entity to look for.</param>
    /// <returns>The entity instance if found; otherwise, <see langword="null"/>.</returns>
    public static object? FindChangeEntity(this DbContext dbContext,
        SyncChangeEntryBase changeEntry)
    {
        // FindEntityType throws a NullReferenceException rather than returning null when the CLR
        // type name is not in the model.
        var entityType = FindEntityType(dbContext.Model, changeEntry);

        // Find checks entities already tracked by the context before querying, so a record added
        // earlier in the same unit of work is found too.
        var entity = dbContext.Find(entityType.ClrType, changeEntry.EntityId);
        return entity;
    }

    /// <summary> Finds the <see cref="IEntityType"/> (sometimes referred to as the table definition) that corresponds to the specified <see cref="TableSyncOptions"/>, which defines the entity type and table name for sync purposes. </summary>
    /// <param name="databaseModel">The <see cref="IModel"/> representing the database schema, which should contain the entity type corresponding to the specified sync option.</param>
    /// <param name="syncOption">The <see cref="TableSyncOptions"/> containing the metadata (such as entity CLR type full name and table name) for the entity to look for.</param>
    /// <returns>The <see cref="IEntityType"/> instance.</returns>
    /// <exception cref="NullReferenceException">Thrown if the entity type cannot be found in the model based on the provided sync options. Ensure that the entity type corresponding to the sync option is registered in the model.</exception>
    public static IEntityType FindEntityType(this IModel databaseModel,
        TableSyncOptions syncOption)
    {
        // The lookup is by the full CLR type name, so a renamed or moved entity class no longer
        // matches options that carry the old name.
        var entityType = databaseModel.FindEntityType(syncOption.EntityClrTypeFullName)
            ?? throw new NullReferenceException($"Unable to find an entity type for '{syncOption.EntityClrTypeFullName}' table sync option.");

        return entityType;
    }

    /// <summary> Finds the <see cref="IEntityType"/> of the entity that the specified <see cref="SyncChangeEntryBase"/> records a change of, by its full CLR type name. </summary>
    /// <exception cref="NullReferenceException">Thrown if the entity type is not in the model.</exception>
    public static IEntityType FindEntityType(this IModel databaseModel,
        SyncChangeEntryBase changeEntry)
    {
        var entityType = databaseModel.FindEntityType(changeEntry.EntityClrTypeFullName)
            ?? throw new NullReferenceException($"Unable to find an entity type for '{changeEntry.EntityClrTypeFullName}' sync change entry.");

        return entityType;
    }

    /// <summary>
    /// Applies a change (add, update, or delete) to the database context based on the information in the provided change payload.
    /// </summary>
    /// <remarks>
    /// Use this method when you receive a change payload that describes an entity change from a client or external source <b>and</b>
    /// you want to apply that change to the current state of the database context.
    /// Therefore you must handle the conflict resolution of the external change and the host state before applying it.
    /// This is typically for synchronizing changes between a server and client.
    /// Message must only be processed after the conflict resolution has been handled.
    /// </remarks>
    /// <param name="dbContext">The <see cref="CoreDbContext"/> instance in which the change should be applied. Cannot be null.</param>
    /// <param name="changePayload">The <see cref="SyncChangePayload"/> containing the metadata and entity data describing the change to apply. <see langword="null"/>.</param>
    /// <exception cref="ArgumentNullException">Thrown if <paramref name="changePayload"/> is null.</exception>
    public static void ApplyChange(this CoreDbContext dbContext,
        SyncChangePayload changePayload)
    {
        if (changePayload == null)
        {
            throw new ArgumentNullException(nameof(changePayload), "Change payload cannot be null.");
        }

        //Must only be called once the conflict resolution has been handled.
        object? hostEntity = null;
        // The lookup is by EntityId alone, so for the types handled below an id that differs
        // between host and client can give null here.
        hostEntity = dbContext.FindChangeEntity(changePayload.ChangeEntry);

        //If the entity being deleted is a dose summary and has no related host entity then must query the dose summaries table to find the entity to be deleted.
        //This is because if the host has a receiver client and doses have not been dosed then the summary will not return an item to be deleted from the client because it no longer exsists on the host.
        if (hostEntity == null && changePayload.Entity is DoseSummary)
        {
            // Dose summaries are matched by their natural key instead: user, period type and
            // period start for period summaries, activity for activity summaries.
            if (changePayload.Entity is DosePeriodSummary dosePeriodSummary)
            {
                hostEntity = dbContext.DosePeriodSummaries.FirstOrDefault(d => d.UserId == dosePeriodSummary.UserId && d.PeriodType == dosePeriodSummary.PeriodType && d.PeriodStartDate == dosePeriodSummary.PeriodStartDate);
            }
            else if (changePayload.Entity is ActivityDoseSummary activityDoseSummary)
            {
                hostEntity = dbContext.ActivityDoseSummaries.FirstOrDefault(a => a.ActivityId == activityDoseSummary.ActivityId);
            }
        }


        // A change type outside Insert, Update and Delete hits no case and leaves the context
        // untouched.
        switch (changePayload.ChangeEntry.ChangeType)
        {
            case ChangeType.Insert:
            {
                // An insert or update with no entity data is dropped silently rather than treated
                // as an error.
                if (changePayload.Entity == null)
                {
                    break;
                }

                if (hostEntity == null)
                {
                    // If the entity doesn't exist on the host, just add it as is.
                    dbContext.Add(changePayload.Entity);
                }
                else if (changePayload.Entity is DosePeriodSummary dosePeriodSummary)
                {
                    // The casts rely on the host entity having the same type as the payload, which
                    // holds because both lookups above key on the payload's type.
                    dbContext.ReplaceOrOverwrite((DosePeriodSummary)hostEntity, dosePeriodSummary);
                }
                else if (changePayload.Entity is ActivityDoseSummary activityDoseSummary)
                {
                    dbContext.ReplaceOrOverwrite((ActivityDoseSummary)hostEntity, activityDoseSummary);
                }
                else
                {
                    dbContext.Overwrite(hostEntity, changePayload.Entity);
                }

                break;
            }

            case ChangeType.Update:
            {
                if (changePayload.Entity == null)
                {
                    break;
                }

                if (hostEntity == null)
                {
                    // If the entity doesn't exist on the host, just do a straight add
                    dbContext.Add(changePayload.Entity);
                }
                else if (changePayload.Entity is DosePeriodSummary dosePeriodSummary)
                {
                    dbContext.ReplaceOrOverwrite((DosePeriodSummary)hostEntity, dosePeriodSummary);
                }
                else if (changePayload.Entity is ActivityDoseSummary activityDoseSummary)
                {
                    dbContext.ReplaceOrOverwrite((ActivityDoseSummary)hostEntity, activityDoseSummary);
                }
                else
                {
                    dbContext.Overwrite(hostEntity, changePayload.Entity);
                }

                break;
            }

            case ChangeType.Delete:
            {
                // A delete is applied even when the payload carries no entity; only the host
                // record found above matters.
                if (hostEntity == null)
                {
                    // If the entity doesn't exist on the host, nothing to do
                    break;
                }

                dbContext.Remove(hostEntity);
                break;
            }
        }
    }

    /// <summary>
    /// Shared across all contexts and threads for the life of the process.
    /// </summary>
    private static readonly ThreadSafeDictionary<string, IEntityType?> entityTypeCache = new();

    /// <summary>
    /// Resolves an <see cref="IEntityType"/> (table definition) using the provided CLR full type name.
    /// </summary>
    /// <param name="databaseModel">The <see cref="IModel"/> representing the database schema.</param>
    /// <param name="clrTypeFullName">The full CLR type name (namespace + class name) of the entity, for example: "A.B.C.Widget" (case-sensitive).</param>
    /// <returns>The resolved <see cref="IEntityType"/> or <see langword="null"/> if the entity could not be resolved.</returns>
    public static IEntityType? FindRuntimeEntityType(this IModel databaseModel, string clrTypeFullName)
    {
        // Null, empty or whitespace names return null instead of throwing, unlike FindEntityType
        // with sync options.
        if (string.IsNullOrWhiteSpace(clrTypeFullName))
        {
            return null;
        }

        // 1) Fast path: try to find by CLR descendant type inside the compiled model (handles most shaped types like proxies/shared-type names)
        foreach (var et in databaseModel.GetEntityTypes())
        {
            Type? type = et.ClrType;

            while (type != null)
            {
                // Comparison is ordinal, so the name must match case exactly, as in the example
                // above.
                if (string.Equals(type.FullName, clrTypeFullName, StringComparison.Ordinal))
                {
                    // If model contains a shared-type entity type for this CLR
                    var entityTypeFromModel = databaseModel.FindEntityType(type);
                    if (entityTypeFromModel is not null)
                    {
                        return entityTypeFromModel;
                    }

                    // A matching ancestor that the model does not map stops the walk for this
                    // entity type and moves on to the next one.
                    break;
                }

                type = type.BaseType;
            }
        }

        // 2) Attempt to locate an existing CLR type via Type.GetType (works when type is loaded in an AppDomain)
        Type? clrType = Type.GetType(clrTypeFullName, throwOnError: false);

        // 3) If not found, search model assemblies (fast: only those assemblies referenced by the model) for an exact full name match
        if (clrType is null)
        {
            var modelAssemblies = databaseModel.GetEntityTypes()
                .Select(et => et.ClrType?.Assembly)
                .Where(a => a is not null)
                .Distinct()!
                .ToList();

            foreach (var asm in modelAssemblies)
            {
                clrType = asm!.GetType(clrTypeFullName, throwOnError: false, ignoreCase: false);

                if (clrType is not null)
                {
                    break;
                }
            }
        }

        // 4) Last resort: scan all loaded assemblies for an exact full-name match (expensive)
        if (clrType is null)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                clrType = asm.GetType(clrTypeFullName, throwOnError: false, ignoreCase: false);
               
                if (clrType is not null)
                {
                    break;
                }
            }
        }

        // If still not found, return null
        if (clrType is null)
        {
            return null;
        }

        // 3. Walk up inheritance chain until the model recognises the type, mimicking EF's behavior.
        while (clrType is not null)
        {
            // The first mapped ancestor wins, so a derived class with no mapping of its own
            // resolves to its nearest mapped base type.
            var entityType = databaseModel.FindEntityType(clrType);

            if (entityType is not null)
            {
                return entityType;
            }

            clrType = clrType.BaseType;
        }

        return null;
    }
}
