using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DesignTime;
using QualaNor.Core.Extensions;
using Sylenix.Mvc.Antipattern;
using Xunit;

namespace Backend.Tests.Migrations;

[CollectionDefinition(nameof(SqliteMigrationTests), DisableParallelization = true)]
public class SqliteMigrationCollection { }

// What the start's Database.Configure() does on SQLite: a new database file is migrated to the latest
// migration, ends with the tables the model names, and the model has no changes pending against the
// last snapshot (so a second start finds nothing to do).
[Collection(nameof(SqliteMigrationTests))]
public class SqliteMigrationTests
{
    public static TheoryData<string> Contexts => new() { "Core", "Domain", "Identity" };

    [Theory]
    [MemberData(nameof(Contexts))]
    public void NewDatabaseMigratesToTheModel(string which)
    {
        var folder = Directory.CreateTempSubdirectory("migtest").FullName;
        Environment.SetEnvironmentVariable("StorageOptions__DefaultAppDataLocation", folder);
        var locator = CallContextServiceLocator.Locator;
        try
        {
            // As in the start, the service locator serves the context that a migration reading the
            // live database (AddOptionalUniqueConstraints) makes for itself.
            var options = new DbContextOptionsBuilder<CoreDbContext>();
            options.ConfigureDatabaseConnection(new ConfigurationBuilder().AddEnvironmentVariables().Build());
            var services = new ServiceCollection().AddSingleton(options.Options);
            foreach (var type in typeof(Capability).Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(Capability).IsAssignableFrom(t)))
                services.AddSingleton(typeof(Capability), type);
            CallContextServiceLocator.Locator = new ServiceProviderLocator { ServiceProvider = services.BuildServiceProvider() };

            using DbContext context = which switch
            {
                "Core" => new CoreDbDesignTimeContextFactory().CreateDbContext([]),
                "Domain" => new DomainDbDesignTimeContextFactory().CreateDbContext([]),
                _ => new IdentityDbDesignTimeContextFactory().CreateDbContext([]),
            };
            context.Database.Migrate();

            Assert.Empty(context.Database.GetPendingMigrations());
            Assert.False(context.Database.HasPendingModelChanges());
            var connection = context.Database.GetDbConnection();
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = "select name from sqlite_master where type = 'table'";
            var tables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var reader = command.ExecuteReader())
                while (reader.Read()) tables.Add(reader.GetString(0));
            Assert.Empty(context.Model.GetEntityTypes().Select(e => e.GetTableName()).Where(t => t != null && !tables.Contains(t)).Distinct());
        }
        finally
        {
            CallContextServiceLocator.Locator = locator;
            Environment.SetEnvironmentVariable("StorageOptions__DefaultAppDataLocation", null);
            SqliteConnection.ClearAllPools();
            Directory.Delete(folder, true);
        }
    }
}
