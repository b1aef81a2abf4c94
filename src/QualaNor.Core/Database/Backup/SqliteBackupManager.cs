/*
 * Copies the SQLite database into timestamped backup files next to it and prunes old copies.
 * Backup names are built from the database file name, "_autobackup_", a 14-digit UTC timestamp and
 * ".db". The same shape is compiled into a regex, so IsBackup recognises exactly the files that
 * CreateNewBackup writes. TryDeleteOldBackups lists the database's directory, keeps the newest
 * backup, and deletes the others once they are older than the retention period. A failure during
 * backup is rethrown wrapped, while failures during deletion are only logged per file.
 */
using System.Data.Common;
using System.IO.Abstractions;
using System.Text.RegularExpressions;
using Sylenix.Logging;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.Logging;

namespace QualaNor.Core.Database.Backup
{
  public class SqliteBackupManager
  {
    static private ILogger log => LogHelper.GetLogger<SqliteBackupManager>();

    /// <summary>
    /// Backups younger than this are never deleted, and the newest backup is kept regardless of its
    /// age.
    /// </summary>
    private static readonly TimeSpan MINIMUM_BACKUP_RETENTION_PERIOD = TimeSpan.FromDays(30);

    private readonly string dbBackupFilenameFormat;
    private readonly Regex dbBackupFilenameRegex;

    private readonly DbConnection sourceConnection;
    private readonly IFileSystem fileSystem;


    public SqliteBackupManager(DbConnection dbConnection)
      : this(dbConnection, new FileSystem())
    { }

    public SqliteBackupManager(DbConnection dbConnection, IFileSystem fileSystem)
    {
      this.sourceConnection = dbConnection;
      this.fileSystem = fileSystem;

      var dbFileWithoutExtension = Path.GetFileNameWithoutExtension(sourceConnection.DataSource);
      // The pattern is anchored at both ends, so a name matches only as base name, "_autobackup_",
      // exactly 14 digits, then ".db".
      var filenameRegexPattern = "^" + dbFileWithoutExtension + "_autobackup_\\d{14}\\.db$";
      dbBackupFilenameFormat = dbFileWithoutExtension + "_autobackup_{0}.db";
      dbBackupFilenameRegex = new Regex(filenameRegexPattern);
    }

    public bool IsBackup(string fileName) => dbBackupFilenameRegex.IsMatch(fileName);

    public void CreateNewBackup()
    {
      try
      {
        log.Debug(m => m("Backing up SQLite database..."));

        // The 14-digit format matches the \d{14} in the regex, so new backups are later found by
        // IsBackup.
        var timestampString = DateTimeOffset.UtcNow.ToString("yyyyMMddHHmmss");
        var backupFileName = string.Format(dbBackupFilenameFormat, timestampString);
        var sourceFilename = Path.GetFileName(sourceConnection.DataSource);
        // Swapping the file name inside the source connection string keeps every other setting and
        // places the backup in the same directory as the database.
        var targetConnectionString = sourceConnection.ConnectionString.Replace(sourceFilename, backupFileName);

        // Separate connections are opened and disposed just for the copy. BackupDatabase copies
        // the whole source into the target file.
        using (var sourceSqliteConnection = new SqliteConnection(sourceConnection.ConnectionString))
        {
          sourceSqliteConnection.Open();

          using (var targetSqliteConnection = new SqliteConnection(targetConnectionString))
          {
            targetSqliteConnection.Open();

            sourceSqliteConnection.BackupDatabase(targetSqliteConnection);
          }
        }

        log.Info(m => m("Backed up SQLite database to '{0}'.", backupFileName));
      }
      catch (Exception e)
      {
        // Any failure, including opening either connection, surfaces as this wrapped exception.
        throw new Exception("Failed to create a new backup of the SQLite database.", e);
      }
    }

    public void TryDeleteOldBackups()
    {
      var databaseFile = sourceConnection.DataSource;
      // When the database file is missing, nothing is deleted and nothing is logged.
      if (fileSystem.File.Exists(databaseFile))
      {
        var databaseFileInfo = fileSystem.FileInfo.New(databaseFile);
        var files = databaseFileInfo.Directory!.GetFiles();

        // Sorted newest first by creation time, so Skip(1) below drops the latest backup.
        var backupFiles = files.Where(file => IsBackup(file.Name)).OrderByDescending(file => file.CreationTimeUtc);
        var backupsOlderThanMinimumRetentionPeriod = backupFiles
          .Skip(1) // Must not delete latest backup
          .Where(file => file.CreationTimeUtc < DateTime.UtcNow.Subtract(MINIMUM_BACKUP_RETENTION_PERIOD))
          .ToArray();

        if (backupsOlderThanMinimumRetentionPeriod.Any())
        {
          foreach (var file in backupsOlderThanMinimumRetentionPeriod)
          {
            // Each deletion is isolated, so one locked or missing file does not stop the rest from
            // being removed.
            try
            {
              log.Debug(m => m("Deleting old backup file '{0}'...", file.FullName));
              file.Delete();
              log.Info(m => m("Deleted old backup file '{0}'.", file.FullName));
            }
            catch (Exception e)
            {
              log.Error(m => m("Failed to delete old backup file '{0}'.", file.FullName), e);
            }
          }
        }
        else
        {
          log.Debug(m => m("No old backup files to delete."));
        }
      }
    }
  }
}
