/*
 * Builds a compressed SQLite restore point by copying every table of the source database into a
 * new, timestamped file. Copy first migrates the new file's schema. Then, inside one serializable
 * transaction on the source, it clears the destination tables in reverse dependency order and
 * fills them in dependency order. The work for each table goes through a DbSetCopier<T> made by
 * reflection, and every destination write uses a new context from one factory bound to a single
 * service scope. Last, the file is gzipped and the uncompressed copy is deleted.
 */
using System.IO.Compression;
using Sylenix;
using Sylenix.Logging;
using Sylenix.Mvc.Antipattern;
using Microsoft.Data.Sqlite;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Core.Options;
using QualaNor.Core.Sync.Extensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System.Data.Entity;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using Microsoft.Extensions.Logging;

namespace QualaNor.Core.NewSyncConcept;

public class DatabaseCopier
{
    private static ILogger log => LogHelper.GetLogger<DatabaseCopier>();
    private readonly IAuthContext authContext;
    private readonly IConfiguration configuration;
    private readonly IServiceProvider rootServiceProvider;
    /// <summary>
    /// Set as the source context's command timeout, so reads of large tables may run up to 15
    /// minutes.
    /// </summary>
    private static readonly TimeSpan DATABASE_READ_TIMEOUT = TimeSpan.FromSeconds(900);
    /// <summary>
    /// Formatted with the UTC start time to the second, so runs started in different seconds write
    /// different files, while two runs in the same second would share a name.
    /// </summary>
    private const string SYNC_RESTORE_FILENAME = "SyncRestorePoint_v2_{0:yyyy-MM-dd_HH-mm-ss}.db";

    public DatabaseCopier(IAuthContext authContext, IConfiguration configuration)
    {
        this.authContext = authContext;
        this.configuration = configuration;
        this.rootServiceProvider = CallContextServiceLocator.Locator.ServiceProvider;
    }

    public void Copy()
    {
        var profilingLogger = ProfilingLogger.StartNew(log);
        profilingLogger.Info(m => m("Creating restore point..."));

        var backupVersion = DateTimeOffset.UtcNow;
        string databaseBackupPath = StorageOptions.ResolveAppDataLocation(configuration);
        // Creates the app-data folder when it is missing and leaves an existing folder as it is.
        Directory.CreateDirectory(databaseBackupPath);

        string fileName = string.Format(SYNC_RESTORE_FILENAME, backupVersion);
        string path = Path.Combine(databaseBackupPath, fileName);
        string connectionString = $"Data Source={path};";
        var optionsBuilder = new DbContextOptionsBuilder<CoreDbContext>();
        optionsBuilder.ConfigureSqliteDatabaseConnection(connectionString, "QualaNor.Core.Migrations.Sqlite");

        // The factory closes over the scope's provider, so it is only called inside the using
        // block below; each call returns a new context on the destination file, which the caller
        // disposes.
        Func<CoreDbContext> writeDbContextFactory;
        using (var scope = rootServiceProvider.CreateScope())
        {
            var serviceProvider = scope.ServiceProvider;
            writeDbContextFactory = () => new CoreDbContext(authContext, serviceProvider,
                optionsBuilder.Options, serviceProvider.GetService<ILicenseHelper>());

            log.Debug(m => m("Starting migration of destination database..."));
            // Migrate builds the schema in the empty new file before any table is cleared or
            // filled.
            using (var db = writeDbContextFactory())
                db.Database.Migrate();
            log.Debug(m => m("Migration complete."));

            using (var readDb = new CoreDbContext(authContext))
            {
                // The transaction is started inside the strategy's Execute, so the whole
                // clear-and-copy block runs as one unit under whatever strategy the source context
                // uses.
                var strategy = readDb.Database.CreateExecutionStrategy();

                strategy.Execute(() =>
                {
                    //In a transaction to make the database read-only so that it is guaranteed to be a restore point.
                    using var transaction = readDb.Database.BeginTransaction(IsolationLevel.Serializable);
                    try
                    {
                        readDb.Database.SetCommandTimeout(DATABASE_READ_TIMEOUT);
                        // Only the root type of each inheritance hierarchy is taken, because
                        // derived types share the root's set. Owned types are skipped because they
                        // are stored with their owner, so copying them separately would write them
                        // twice.
                        var entityTypes = readDb.Model.GetEntityTypes()
                            .Where(e => e.BaseType == null)
                            .Where(e => !e.IsOwned())
                            .OrderByDependency();


                        //Clear each database set "in reverse order" from dependency to clear the dependent items "before"
                        //the principle item.
                        foreach (var entityType in entityTypes.Reverse())
                        {
                            profilingLogger.Debug(m => m("Clearing destination {0}...", entityType.GetTableName()));
                            var copier = CreateDbSetCopier(entityType, writeDbContextFactory);
                            copier.Clear();
                            profilingLogger.Debug(m => m("Cleared destination {0}.", entityType.GetTableName()));
                        }

                        // Copying in forward dependency order writes principal rows before the
                        // rows that reference them.
                        foreach (var entityType in entityTypes)
                        {
                            profilingLogger.Debug(m => m("Copying {0}...", entityType.GetTableName()));
                            var copier = CreateDbSetCopier(entityType, writeDbContextFactory);
                            // Every read happens inside the open serializable transaction, so all
                            // tables are read from the same consistent state.
                            var entityCount = copier.CopyFrom(readDb);
                            profilingLogger.Debug(m => m("Copied {0} entities to {1}.", entityCount, entityType.GetTableName()));
                        }
                    }
                    finally
                    {
                        transaction.Commit();
                    }
                });
            }
            
        }

        // Pooled SQLite connections and contexts not yet finalized can keep the new file open;
        // clearing the pools and forcing a collection lets the file be read and then deleted.
        SqliteConnection.ClearAllPools();
        GC.Collect();
        GC.WaitForPendingFinalizers();

        var restoreFile = new FileInfo(path);
        // The data is compressed into a temporary ._gz file, which is renamed only after the
        // uncompressed file is deleted, so a .gz name appears only for a finished archive.
        using (var reader = restoreFile.OpenRead())
        using (var writer = File.Create(path + "._gz"))
        using (var gzip = new GZipStream(writer, CompressionMode.Compress))
        {
            reader.CopyTo(gzip);
        }
        File.Delete(path);
        File.Move(path + "._gz", path + ".gz");
        profilingLogger.Info(m => m("Created restore point."));
    }

    /// <summary>
    /// The entity's CLR type is known only at runtime, so DbSetCopier&lt;T&gt; is closed over it by
    /// reflection and built through its Func&lt;CoreDbContext&gt; constructor.
    /// </summary>
    private IDbSetCopier CreateDbSetCopier(Microsoft.EntityFrameworkCore.Metadata.IEntityType entityType, Func<CoreDbContext> dbContextFactory)
    {
        var entityClrType = entityType.ClrType;
        var constructor = typeof(DbSetCopier<>).MakeGenericType(entityClrType)
            .GetConstructor([typeof(Func<CoreDbContext>)]);
        var copier = (IDbSetCopier) constructor.Invoke([dbContextFactory]);
        return copier;
    }
}

public partial class DbSetCopier<TEntity> : IDbSetCopier where TEntity : class
{
    /// <summary>
    /// Called once per clear, per chunk and per retried item; each call must return a new context,
    /// which the copier disposes.
    /// </summary>
    private readonly Func<CoreDbContext> dbContextFactory;
    private static ILogger log => LogHelper.GetLogger<IDbSetCopier>();

    public DbSetCopier(Func<CoreDbContext> dbContextFactory)
    {
        this.dbContextFactory = dbContextFactory;
    }

    /// <summary>
    /// Removes all of the entities from the destination database that we are going to copy over.
    /// </summary>
    public void Clear()
    {
        // A separate short-lived context keeps this removal apart from the contexts used later for
        // inserts.
        using var db = dbContextFactory();
        db.Set<TEntity>().RemoveAll();
        db.DirectSave();
    }

    /// <summary>
    /// For all of the database entities that need to be copied, add them to the destination database
    /// in batches of 100 at a time for better performance.
    /// </summary>
    public int CopyFrom(CoreDbContext sourceDb)
    {
        log.Debug(m => m("Starting copy of {0} entities", typeof(TEntity).Name));
        var entities = ReadEntitiesToCopy(sourceDb);
        int entityCount = WriteEntities(entities);
        log.Debug(m => m("Finished copying {0} entities for table {1}", entityCount, typeof(TEntity).Name));
        return entityCount;
    }

    public int WriteEntities(IReadOnlyCollection<TEntity> entities)
    {
        int entityCount = 0;
        // Example: 250 entities give chunks of 100, 100 and 50. If the second chunk fails and
        // three of its items also fail alone, the result is 100 + 97 + 50 = 247.
        foreach (var chunk in entities.Chunk(100).ToArray())
        {
            //Copy to restore point in chunks to disrupt the host application as little as possible.
            try
            {
                // A new context for each chunk keeps the change tracker to at most 100 entities
                // and drops a context whose save failed, so none of its tracked entities carry
                // over.
                using (var db = dbContextFactory())
                {
                    db.Set<TEntity>().AddRange(chunk);
                    db.DirectSave();
                }
                entityCount += chunk.Length;
            }
            catch (Exception ex) when (ex.GetInnerExceptionTree().OfType<System.Data.Common.DbException>().Any())
            {
                log.Warn(m => m("Failed to copy chunk to table {0}. Will attempt to copy individual items.", typeof(TEntity).Name));

                // Each item gets its own context, so one bad row cannot block the others; items
                // that fail are logged and left out of the count.
                foreach (var item in chunk)
                {
                    try
                    {
                        using (var db = dbContextFactory())
                        {
                            db.Set<TEntity>().Add(item);
                            db.DirectSave();
                        }
                        entityCount += 1;
                    }
                    catch (Exception ex2)
                    {
                        log.Error(m => m("Failed to copy entity {0} to table {1}. {2}", item, typeof(TEntity).Name, ex2.Message));
                    }
                }
            }
            log.Debug(m => m("Successfully copied {0} entities for table {1}", entityCount, typeof(TEntity).Name));
        }
        return entityCount;
    }
}
