/*
 * Brings the database schema up to date. When migrations are pending, a SQLite database that
 * already has applied migrations is backed up and old backups are pruned. The migrations then run
 * with a longer command timeout.
 */
using System.Linq;
using Sylenix.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using QualaNor.Core.Database.Backup;

namespace QualaNor.Core.Extensions;

public static class DatabaseFacadeExtensions
{
    private const int MIGRATION_COMMAND_TIMEOUT = 60;

    private static ILogger log => LogHelper.GetLogger<DatabaseFacade>();

    public static void Configure(this DatabaseFacade database)
    {
        database.BackupAndMigrate();
    }

    public static void BackupAndMigrate(this DatabaseFacade database)
    {
        var pendingMigrations = database.GetPendingMigrations().ToArray();
        // With nothing pending, no backup, timeout change or logging happens.
        if (pendingMigrations.Any())
        {
            // Only perform backup if their are previous migrations, and there are pending migrations
            var previousMigrations = database.GetAppliedMigrations().ToArray();
            // A database with no applied migrations is new, so there is nothing to back up.
            if (previousMigrations.Any() && database.IsSqlite())
            {
                var dbConn = database.GetDbConnection();
                var sqliteBackupManager = new SqliteBackupManager(dbConn);
                sqliteBackupManager.CreateNewBackup();
                sqliteBackupManager.TryDeleteOldBackups();
            }

            // EF Core reads this value as seconds.
            database.SetCommandTimeout(MIGRATION_COMMAND_TIMEOUT);
            // Last() names the newest pending migration, which is the target; with A and B
            // pending, the message names B.
            log.Info(m => m("Migrating database to {0}...", pendingMigrations.Last()));
            database.Migrate();
            log.Info(m => m("Migrated database to {0}.", pendingMigrations.Last()));
        }
    }
}
