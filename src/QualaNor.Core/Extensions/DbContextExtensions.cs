using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Reflection;
using System.Threading.Tasks;
using Sylenix.Mvc.Antipattern;
using Sylenix.Observable.Interfaces;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Sync.Extensions;
using QualaNor.Observable.Models;
using static Sylenix.Logging.LogHelper;

namespace QualaNor.Core.Extensions;

public static class DbContextExtensions
{
    /// <summary>
    /// The dummy SQLite connection string used to create a temporary execution context.
    /// </summary>
    private const string DUMMY_SQLITE_CONNECTION_STRING = "dummy";

    /// <summary>
    /// The logger instance for this extension class, configured to use the generic <see cref="DbContext"/> type.
    /// </summary>
    /// <remarks>
    /// Although the underlying DbContext implementations are generic, this logger is bound to the base DbContext type to simplify log categorization and routing.
    /// </remarks>
    private static ILogger log => GetLogger<DbContext>();

    /// <summary>
    /// Executes a raw SQL query and maps each returned row to the specified type using the provided delegate.
    /// </summary>
    /// <remarks>Use this method to run raw SQL queries when LINQ cannot express the required semantics or
    /// performance is critical. The query results are materialized into a list before being returned. Ensure that the
    /// SQL statement is safe to execute and that the mapping delegate handles all expected column types to avoid
    /// runtime exceptions.</remarks>
    /// <typeparam name="T">The type to which each row of the result set is mapped.</typeparam>
    /// <param name="context">The DbContext instance on which to execute the SQL query. Cannot be null.</param>
    /// <param name="query">The raw SQL query string to execute against the database. Cannot be null or empty.</param>
    /// <param name="map">A delegate that maps a DbDataReader representing a single row to an instance of T. Cannot be null.</param>
    /// <returns>A read-only collection containing the mapped results of type T for each row returned by the query. The
    /// collection is empty if the query returns no rows.</returns>
    public static IReadOnlyCollection<T> ExecuteRawSqlQuery<T>(this DbContext context, string query, System.Func<DbDataReader, T> map)
    {
        // The command is created on the context's own connection so it joins whatever transaction
        // that connection currently has.
        using (DbCommand command = context.Database.GetDbConnection().CreateCommand())
        {
            command.CommandText = query;
            command.CommandType = CommandType.Text;

            // OpenConnection is reference-counted by EF Core; this call is never paired with
            // CloseConnection here, so the connection stays open after the method returns.
            context.Database.OpenConnection();

            using (DbDataReader reader = command.ExecuteReader())
            {
                var results = new List<T>();

                // Rows are read eagerly because the reader is disposed on return; a lazy iterator
                // would read from a closed reader.
                while (reader.Read())
                {
                    results.Add(map(reader));
                }

                return results;
            }
        }
    }

    /// <summary>
    /// The cached SQLite migrations applied to the <see cref="CoreDbContext"/> database.
    /// </summary>
    /// <remarks>
    /// The migrations are listed in chronological order and include all the migrations that have been applied to the database.
    /// </remarks>
    private static Lazy<IReadOnlyCollection<string>> sqliteMigrationsLazy = new Lazy<IReadOnlyCollection<string>>(() =>
    {
        // A throwaway context is built only to read the migration list compiled into the SQLite
        // migrations assembly; no connection is opened for this.
        var optionsBuilder = new DbContextOptionsBuilder<CoreDbContext>();
        optionsBuilder.ConfigureSqliteDatabaseConnection(DUMMY_SQLITE_CONNECTION_STRING);

        // Migrations are read from assembly metadata, so these are all defined migrations, not
        // those applied to any real database.
        using (var dbContext = new CoreDbContext(AuthContext.NoAccess, CallContextServiceLocator.Locator.ServiceProvider, optionsBuilder.Options, null))
        {
            var migrations = dbContext.Database.GetMigrations().ToArray();
            return migrations;
        }
    });

    /// <summary>
    /// Gets the applied SQLite migrations for the <see cref="CoreDbContext"/> database.
    /// </summary>
    /// <remarks>
    /// The migrations are listed in chronological order and include all the migrations that have been applied to the database.
    /// </remarks>
    public static IReadOnlyCollection<string> GetSqliteMigrations(this CoreDbContext dbContext)
    {
        // Base the migrations on the database provider
        var connectionString = dbContext.Database.GetConnectionString();
        // In-memory contexts have no migrations assembly, so a single placeholder id stands in to
        // keep the result non-empty.
        var isLocalDbContext =
            (dbContext.Database.ProviderName == "Microsoft.EntityFrameworkCore.InMemory") ||
            (connectionString == "Data Source=:memory:") ||
            (connectionString?.Contains("mode=memory") ?? false);

        var migrations = isLocalDbContext
            ? new[] { "00000101010000_Unknown" }
            : sqliteMigrationsLazy.Value;

        // An empty list would make GetLastSqliteMigration fail on Last(); failing here gives a
        // clearer message.
        if (migrations == null || !migrations.Any())
        {
            throw new System.NotSupportedException($"Migration history could not be found.");
        }
        return migrations;
    }

    /// <summary>
    /// Gets the last SQLite migration applied to the <see cref="CoreDbContext"/> database.
    /// </summary>
    public static string GetLastSqliteMigration(this CoreDbContext dbContext)
    {
        var migrations = dbContext.GetSqliteMigrations();
        // Relies on GetMigrations returning ids in ascending order, so the last element is the
        // newest.
        var last = migrations.Last();
        return last;
    }

    /// <summary>
    /// Returns a queryable for the specified entity type.
    /// </summary>
    public static IQueryable Set(this DbContext dbContext, System.Type entityType)
    {
        // Picks the parameterless Set<TEntity>() overload; the string overload is used by the
        // method below.
        var method = typeof(DbContext).GetMethod("Set", new System.Type[0])!;

#pragma warning disable CS8602, CS8600, CS8603
        var genericMethod = method.MakeGenericMethod(entityType);
        var set = genericMethod.Invoke(dbContext, null);

        // Null if the entity type is not in the model's shape expected by Set, because 'as' does
        // not throw.
        var queryable = set as IQueryable;

        return queryable;
    }

    /// <summary>
    /// Returns a queryable for the specified entity type using the specified name.
    /// </summary>
    public static IQueryable Set(this DbContext dbContext, System.Type entityType, string name)
    {
        // The named overload is needed for shared-type entities such as property-bag dictionaries,
        // which share one CLR type.
        var method = typeof(DbContext).GetMethod(nameof(dbContext.Set), new[] { typeof(string) })!;

        var genericMethod = method.MakeGenericMethod(entityType);
        var set = genericMethod.Invoke(dbContext, new object[] { name });

        var queryable = set as IQueryable;

        return queryable;
#pragma warning restore CS8602, CS8600, CS8603
    }

    /// <summary>
    /// Replaces an old instance of an entity with a new instance of the same type and optionally overwrites the properties of the following types:
    ///     - Value types
    ///     - Strings
    ///     - Model members of has-one relationships
    ///     - Owned dependands of owned relationships
    ///   All other types should be updated via the <see cref="Replace"/> method as these types are considered to be deep sync models.
    /// </summary>
    /// <typeparam name="TEntity">The type of the entity.</typeparam>
    /// <param name="dbContext">The database context.</param>
    /// <param name="oldEntity">The old entity to be replaced.</param>
    /// <param name="newEntity">The new entity to replace the old entity.</param>
    public static void ReplaceOrOverwrite<TEntity>(this DbContext dbContext, TEntity oldEntity, TEntity newEntity)
        where TEntity : class, ISyncableEntity
    {
        // Equal IDs, including both entities being null, go to Overwrite, which then throws on
        // null; different IDs go to Replace.
        if (oldEntity?.ID == newEntity?.ID)
        {
            dbContext.Overwrite(oldEntity, newEntity);
        }
        else
        {
            dbContext.Replace(oldEntity, newEntity);
        }
    }

    /// <summary>
    /// Replaces an old instance of an entity with a new instance of the same type. All references to the old entity are updated to reference the new entity.
    /// </summary>
    /// <typeparam name="TEntity">The type of the entity.</typeparam>
    /// <param name="dbContext">The database context.</param>
    /// <param name="oldEntity">The old entity to be replaced.</param>
    /// <param name="newEntity">The new entity to replace the old entity.</param>
    public static void Replace<TEntity>(this DbContext dbContext, TEntity oldEntity, TEntity newEntity)
        where TEntity : class, ISyncableEntity
    {
        if (oldEntity == null)
        {
            throw new ArgumentNullException(nameof(oldEntity), "The old entity cannot be null.");
        }
        if (newEntity == null)
        {
            throw new ArgumentNullException(nameof(newEntity), "The new entity cannot be null.");
        }

        // Replace adds the new entity and removes the old one; with a shared key both would track
        // the same key and EF Core would reject it.
        if (oldEntity.ID == newEntity.ID)
        {
            throw new InvalidOperationException("The old and new entities cannot have the same ID. Use Overwrite instead.");
        }

        // Get the old/new entities
        var dbSet = dbContext.Set<TEntity>();

        // Find the foreign key of the relationship
        var entityType = dbContext.Model.FindEntityType(typeof(TEntity), throwIfNotFound: true)!;
        // Only foreign keys that point at TEntity are returned, so every dependent row referencing
        // the old entity is found.
        var foreignKeys = entityType.GetReferencingForeignKeys();

        // Soft delete the old entity
        if (oldEntity is DbEntity oldDbEntity)
        {
            // The timestamp is set even though the entity is removed at the end, so it only
            // persists if removal is later turned into a soft delete.
            oldDbEntity.DateDeleted = System.DateTimeOffset.UtcNow;
        }

        // Add the new entity
        dbSet.Add(newEntity);

        // Update all references to the old entity to reference the new entity
        foreach (var foreignKey in foreignKeys)
        {
            // Each reference is rewritten through one property, so composite keys cannot be
            // repointed.
            if (foreignKey.Properties.Count > 1)
            {
                throw new NotSupportedException("Updating referencing foreign keys with more than one property is not supported.");
            }

            var foreignKeyProperty = foreignKey.Properties.Single();

            // Where the property of the entity is a dictionary
            // This is required when multiple owned relationships are involved e.g. a SensorType[] of which SensorType has multiple owned DetectionCriteria
            //      SensorType -> DetectionCriteria -> Smoke (SetAlarm) / Temperature (SetAlarm, SetFault)
            // Since DetectionCriteria is a owned relationships and Smoke/Temperature are owned relationships they will appear as a single { DetectionCriteria : { Smoke, Temperature } } property
            var isDictionary = typeof(Dictionary<string, object?>).Equals(foreignKey.DeclaringEntityType.ClrType);
            if (isDictionary)
            {
                // Get the collection containing the relationship
                var collection = dbContext.Set<Dictionary<string, object?>>(foreignKey.DeclaringEntityType.Name);

                // Find the dictionary instance with the old ID
                var queryString = $"@0.Equals({foreignKeyProperty.Name})";
                // Dynamic LINQ binds oldEntity.ID to @0; with "@0.Equals(Prop)" the comparison
                // still works when the property is typed object in the property bag.
                var dictionaryInstances = collection.Where(queryString, oldEntity.ID);

                foreach (var dictionaryInstance in dictionaryInstances)
                {
                    // Create a new dictionary with the new ID
                    var newDictionary = dictionaryInstance.ToDictionary(m => m.Key, m => m.Value);
                    // The copy keeps every other key/value and changes only the foreign key, so
                    // the replacement row equals the old one apart from the reference.
                    newDictionary[foreignKeyProperty.Name] = newEntity.ID;

                    // Remove the old dictionary and add the new one
                    collection.Remove(dictionaryInstance);
                    // Property-bag key values cannot be changed in place, so the row is removed
                    // and re-added instead.
                    collection.Add(newDictionary);
                }

                // Since the navigation property contains single-valued dictionaries, we return early to avoid the code below
                continue;
            }

            var isOwnedType = foreignKey.DeclaringEntityType.IsOwned();
            if (isOwnedType)
            {
                var isShadowProperty = foreignKeyProperty.IsShadowProperty();
                if (isShadowProperty)
                {
                    // SetAlarm.SensorTypeID is a shadow foreign key property because it does not have a second 'ID' which refers back to SetAlarm.

                    var entry = dbContext.Entry(oldEntity);
                    // Owned dependents whose key is a shadow property cannot be edited through a
                    // CLR property; detaching them and clearing the navigation drops them from the
                    // old entity.
                    var referenceEntries = entry.References.Where(r => (r.TargetEntry?.Metadata.IsOwned() == true));
                    foreach (var referenceEntry in referenceEntries)
                    {
                        referenceEntry.TargetEntry.State = EntityState.Detached;
                        referenceEntry.CurrentValue = null;
                    }
                }
                else
                {
                    var principlaEntityType = foreignKey.DeclaringEntityType.FindOwnership();
                    var foreignNavigationProperty = principlaEntityType.PrincipalToDependent;
                    var entityFramework = dbContext.Set(principlaEntityType.PrincipalEntityType.ClrType);
                    // Owned entities are queried through their owner, e.g. "Owner.Nav.FkProp ==
                    // @0".
                    var foreignTableRows = entityFramework.Where($"{foreignNavigationProperty.PropertyInfo.Name}.{foreignKeyProperty.PropertyInfo.Name} == @0", oldEntity.ID);
                    foreach (var foreignRow in foreignTableRows)
                    {
                        var property = foreignNavigationProperty.PropertyInfo.GetValue(foreignRow);
                        // 'property' is the owned instance; if the navigation is null on a row,
                        // SetValue throws.
                        foreignKeyProperty.PropertyInfo.SetValue(property, newEntity.ID);
                    }
                }
            }
            else
            {
                // Get the collection containing the relationship
                var collection = dbContext.Set(foreignKey.DeclaringEntityType.ClrType);

                // Find the item with the old ID
                var queryString = $"{foreignKeyProperty.PropertyInfo.Name} == @0";
                // The foreign key property name is put directly into the query string and must
                // match a public CLR property.
                var foreignEntities = collection.Where(queryString, oldEntity.ID);

                // Update the foreign keys
                foreach (dynamic foreignEntity in foreignEntities)
                {
                    // Changes are only made in the tracker; nothing is saved until the caller
                    // calls SaveChanges.
                    foreignKeyProperty.PropertyInfo.SetValue(foreignEntity, newEntity.ID);
                }
            }
        }

        // Remove the old entity from the collection
        dbSet.Remove(oldEntity);
    }

    /// <summary>
    /// Overwrites the shared properties of an old instance of an entity with the shared properties of a new instance of the same type.
    /// </summary>
    /// <typeparam name="TEntity">The type of the entity.</typeparam>
    /// <param name="dbContext">The database context.</param>
    /// <param name="oldEntity">The old entity whose properties are to be overwritten.</param>
    /// <param name="newEntity">The new entity providing the properties to overwrite with.</param>
    public static void Overwrite(this DbContext dbContext, object oldEntity, object newEntity)
    {
        // The type is object, not generic, so the runtime CLR type and not the static one decides
        // the EF entity type.
        if (oldEntity == null)
        {
            throw new ArgumentNullException(nameof(oldEntity), "The old entity cannot be null.");
        }
        if (newEntity == null)
        {
            throw new ArgumentNullException(nameof(newEntity), "The new entity cannot be null.");
        }
        if (oldEntity is not ISyncableEntity oldSyncableEntity)
        {
            throw new ArgumentException("The old entity must implement ISyncableEntity.", nameof(oldEntity));
        }
        if (newEntity is not ISyncableEntity newSyncableEntity)
        {
            throw new ArgumentException("The new entity must implement ISyncableEntity.", nameof(newEntity));
        }

        var newType = newEntity.GetType();
        var oldType = oldEntity.GetType();
        // An exact type match is required; a subclass instance would carry properties the model of
        // the old type lacks.
        if (newType != oldType)
        {
            throw new InvalidOperationException($"The old ({oldType.Name}) and new ({newType.Name}) entities must be of the same type.");
        }

        if (oldSyncableEntity.ID != newSyncableEntity.ID)
        {
            throw new InvalidOperationException("The old and new entities must have the same ID. Use Replace instead.");
        }

        // EF Core can map instances from different sync clients onto the same runtime EF type.
        // We therefore resolve the runtime entity type from the runtime CLR type of the new instance.
        var entityType = dbContext.Model.FindRuntimeEntityType(newType)
            ?? throw new InvalidOperationException($"Runtime entity type '{newType}' was not found in the model.");

        // Copy over all properties to the new entity
        // We exclude navigation properties as they are handled by the other entities
        var properties = entityType.GetProperties().Select(p => p.PropertyInfo);
        // Only owned navigations are copied; references to independent entities stay as they are.
        var navigations = entityType.GetNavigations().Where(n => n.TargetEntityType.IsOwned()).Select(n => n.PropertyInfo!);
        var members = properties.Concat(navigations);
        // Audit timestamps keep the old entity's values, so an overwrite never resets creation or
        // modification times.
        var excluded = new[] { nameof(DbEntity.DateModified), nameof(DbEntity.DateSyncModified), nameof(DbEntity.DateCreated), nameof(DbEntity.DateSyncCreated) };
        foreach (var member in members)
        {
            // Shadow properties have no PropertyInfo and are skipped.
            if (member == null)
            {
                continue;
            }
            if (excluded.Contains(member.Name))
            {
                continue;
            }

            var oldValue = member.GetValue(oldEntity);
            var newValue = member.GetValue(newEntity);

            // Unchanged values are skipped so EF Core does not mark the property as modified.
            if (!System.Object.Equals(oldValue, newValue))
            {
                // We must overwrite these entities. We cannot create a new instance as EF Core will not allow it.
                member.SetValue(oldEntity, newValue);
            }
        }
    }

    /// <summary>
    /// Gets all DB sets implementing T from the database context as IQueryable&lt;T&gt;.
    /// </summary>
    /// <typeparam name="T">The common interface or base type.</typeparam>
    /// <param name="dbContext">The DbContext instance.</param>
    /// <returns>An enumerable of IQueryable&lt;T&gt; for each matching DbSet.</returns>
    public static IEnumerable<IQueryable<T>> GetDbSets<T>(this DbContext dbContext)
    {
        // Only public DbSet<> properties declared on the context are found; sets reached only
        // through Set<T>() are left out.
        var enumerable = dbContext.GetType()
            .GetProperties()
            .Where(property =>
            {
                bool isDbSet = false;
                if (property.PropertyType.IsGenericType)
                {
                    var genericTypeDefinition = property.PropertyType.GetGenericTypeDefinition();
                    isDbSet = genericTypeDefinition == typeof(DbSet<>);
                }
                return isDbSet;
            })
            .Where(property =>
            {
                var genericArgument = property.PropertyType.GetGenericArguments().Single();
                var isGenericArgumentAssignableT = genericArgument.IsAssignableTo(typeof(T));
                return isGenericArgumentAssignableT;
            })
            .Select(m => m.GetValue(dbContext))
            .Cast<IQueryable<T>>();

        return enumerable;
    }

    /// <summary>
    /// Executes an operation within a database transaction. The transaction is committed if the operation completes successfully, and rolled back if an exception occurs.
    /// </summary>
    public static void ExecuteTransaction(this DbContext dbContext, Action operation)
    {
        // With retries on, as for SQL Server, EF Core requires user transactions to run inside the
        // execution strategy so the whole block can be retried.
        var executionStrategy = dbContext.Database.CreateExecutionStrategy();
        executionStrategy.Execute(() =>
        {
            using var transaction = dbContext.Database.BeginTransaction();
            try
            {
                // A retry runs the operation again, so it must be safe to repeat.
                operation();
                transaction.Commit();
            }
            catch (System.Exception)
            {
                transaction.Rollback();
                // Clearing the tracker drops entities changed in the failed attempt, so a retry or
                // later SaveChanges does not see them.
                dbContext.ChangeTracker.Clear();
                throw;
            }
        });
    }

    /// <summary>
    /// Executes an operation within a database transaction. The transaction is committed if the operation completes successfully, and rolled back if an exception occurs.
    /// </summary>
    /// <param name="dbContext"></param>
    /// <param name="operation"></param>
    /// <returns></returns>
    public static async System.Threading.Tasks.Task ExecuteTransaction(this DbContext dbContext, Func<System.Threading.Tasks.Task> operation)
    {
        var executionStrategy = dbContext.Database.CreateExecutionStrategy();
        // ExecuteAsync is used with an async lambda so the strategy awaits the whole operation and
        // can retry faults raised after the first await.
        await executionStrategy.ExecuteAsync(async () =>
        {
            // BeginTransaction is synchronous here even though the operation is awaited.
            using var transaction = dbContext.Database.BeginTransaction();
            try
            {
                await operation().ConfigureAwait(false);
                transaction.Commit();
            }
            catch (System.Exception)
            {
                transaction.Rollback();
                dbContext.ChangeTracker.Clear();
                throw;
            }
        }).ConfigureAwait(false);
    }

    /// <summary>
    /// Executes an operation with tracker cleanup on exception. The change tracker is cleared if the operation throws.
    /// </summary>
    public static async Task ExecuteWithTrackerCleanup(this DbContext dbContext, Func<Task> operation)
    {
        try
        {
            await operation().ConfigureAwait(false);
        }
        catch (System.Exception)
        {
            // The tracker is cleared only on failure; no transaction is involved, so changes
            // already saved stay saved.
            dbContext.ChangeTracker.Clear();
            throw;
        }
    }

    /// <summary>
    /// Executes an operation within a database transaction without committing it. All changes are rolled back after the operation, and the change tracker is cleared.
    /// </summary>
    /// <param name="dbContext">The database context.</param>
    /// <param name="operation">The operation to execute.</param>
    public static void ExecuteNonCommitTransaction(this DbContext dbContext, Action operation)
    {
        var executionStrategy = dbContext.Database.CreateExecutionStrategy();
        executionStrategy.Execute(() =>
        {
            using var transaction = dbContext.Database.BeginTransaction();
            try
            {
                operation();
            }
            finally
            {
                // The rollback runs in finally, so even a successful operation never commits; this
                // suits dry runs and validation.
                transaction.Rollback();
                dbContext.ChangeTracker.Clear();
            }
        });
    }
}
