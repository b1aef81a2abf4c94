using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using QualaNor.Core.Database;
using QualaNor.Core.Options;

namespace QualaNor.Core.Extensions;

public static class DbOptionsExtensions
{
    const string DEFAULT_SQLITE_MIGRATIONS_ASSEMBLY = "QualaNor.Core.Migrations.Sqlite";
    const string DEFAULT_SQLSERVER_MIGRATIONS_ASSEMBLY = "QualaNor.Core.Migrations.SqlServer";

    public static void ConfigureDatabaseConnection(this DbContextOptionsBuilder optionsBuilder, IConfiguration configuration, string? migrationsAssembly = null)
    {
        // Configuration key "QualaNor": a value selects SQL Server, and no value or an empty one
        // falls back to a local SQLite file.
        var connectionString = configuration.GetConnectionString("QualaNor");

        var hasConnectionString = !string.IsNullOrEmpty(connectionString);
        if (!hasConnectionString)
        {
            // Ensure the file storage directory exists
            var rootStorageFolder = StorageOptions.ResolveAppDataLocation(configuration);
            // SQLite creates the database file but not its folder, so the folder must exist before
            // the first connection.
            Directory.CreateDirectory(rootStorageFolder!);

            var contextToPrivateDatabase = new Dictionary<Type, string>
            {
                { typeof(IdentityDbContext), "membership" },
                { typeof(DomainDbContext), "domain" },
            };
            // Each context type gets its own file, e.g. DomainDbContext gives "domain.db";
            // unlisted types share "qualanor.db".
            var fileNameWithoutExtension = contextToPrivateDatabase.TryGetValue(optionsBuilder.Options.ContextType, out var databaseFileName) ? databaseFileName : "qualanor";
            var filePath = $"{rootStorageFolder}/{fileNameWithoutExtension}.db";

            var sqliteConnectionString = $"Filename={filePath}";
            ConfigureSqliteDatabaseConnection(optionsBuilder, sqliteConnectionString, migrationsAssembly ?? DEFAULT_SQLITE_MIGRATIONS_ASSEMBLY);
        }
        else
        {
            ConfigureSqlServerDatabaseConnection(optionsBuilder, connectionString!, migrationsAssembly ?? DEFAULT_SQLSERVER_MIGRATIONS_ASSEMBLY);
        }
    }

    /// <summary>
    /// Configures the database connection for the SQLite database provider.
    /// </summary>
    /// <param name="optionsBuilder"></param>
    /// <param name="sqliteConnectionString"></param>
    /// <param name="migrationsAssembly"></param>
    public static void ConfigureSqliteDatabaseConnection(this DbContextOptionsBuilder optionsBuilder, string sqliteConnectionString, string migrationsAssembly = DEFAULT_SQLITE_MIGRATIONS_ASSEMBLY)
    {
        optionsBuilder.UseSqlite(sqliteConnectionString, options =>
        {
            // Single queries load includes in one statement, so related data comes from one
            // consistent read.
            options.UseQuerySplittingBehavior(QuerySplittingBehavior.SingleQuery);
            options.MigrationsAssembly(migrationsAssembly);
        });
        optionsBuilder.AddInterceptors(new QualaNor.Core.Database.CommandInterceptors.SqliteDoubleQuotedStringsInterceptor());
    }

    /// <summary>
    /// Configures the database connection for the SQL Server database provider.
    /// </summary>
    /// <param name="optionsBuilder"></param>
    /// <param name="sqlServerConnectionString"></param>
    /// <param name="migrationsAssembly"></param>
    public static void ConfigureSqlServerDatabaseConnection(this DbContextOptionsBuilder optionsBuilder, string sqlServerConnectionString, string migrationsAssembly = DEFAULT_SQLSERVER_MIGRATIONS_ASSEMBLY)
    {
        optionsBuilder.UseSqlServer(sqlServerConnectionString, options =>
        {
            // The retrying strategy is what makes ExecuteTransaction wrap transactions in
            // CreateExecutionStrategy.
            options.EnableRetryOnFailure();
            options.UseQuerySplittingBehavior(QuerySplittingBehavior.SingleQuery);
            options.MigrationsAssembly(migrationsAssembly);
        });

        // Suppress the warning that savepoints are disabled when MARS is enabled
        optionsBuilder.ConfigureWarnings(warnings =>
        {
            // With MARS on, EF Core cannot use savepoints and logs a warning each time; this
            // silences that warning.
            warnings.Ignore(SqlServerEventId.SavepointsDisabledBecauseOfMARS);
        });
    }
}
