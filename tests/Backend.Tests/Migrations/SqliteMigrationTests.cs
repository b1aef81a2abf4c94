using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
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
        WithDatabase(() => Create(which), (context, connection) =>
        {
            context.Database.Migrate();

            Assert.Empty(context.Database.GetPendingMigrations());
            Assert.False(context.Database.HasPendingModelChanges());
            using var command = connection.CreateCommand();
            command.CommandText = "select name from sqlite_master where type = 'table'";
            var tables = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var reader = command.ExecuteReader())
                while (reader.Read()) tables.Add(reader.GetString(0));
            Assert.Empty(context.Model.GetEntityTypes().Select(e => e.GetTableName()).Where(t => t != null && !tables.Contains(t)).Distinct());
        });
    }

    // The last migration's target model is the model snapshot, so the table rebuilds and model
    // diffs that start from it keep every column the migrations made.
    [Theory]
    [InlineData("Domain")]
    [InlineData("Identity")]
    public void LastMigrationTargetsTheSnapshotModel(string which)
    {
        WithDatabase(() => Create(which), (context, _) =>
        {
            var assembly = context.GetService<IMigrationsAssembly>();
            var initializer = context.GetService<IModelRuntimeInitializer>();
            var last = assembly.CreateMigration(assembly.Migrations.Last().Value, context.Database.ProviderName);
            Assert.False(context.GetService<IMigrationsModelDiffer>().HasDifferences(
                initializer.Initialize(last.TargetModel).GetRelationalModel(),
                initializer.Initialize(assembly.ModelSnapshot.Model).GetRelationalModel()));
        });
    }

    static DbContext Create(string which) => which switch
    {
        "Core" => new CoreDbDesignTimeContextFactory().CreateDbContext([]),
        "Domain" => new DomainDbDesignTimeContextFactory().CreateDbContext([]),
        _ => new IdentityDbDesignTimeContextFactory().CreateDbContext([]),
    };

    // MigrateThresholdsToSettings makes settings rows from the thresholds of four sensor types only;
    // an activity that also has thresholds of another type links to its settings row, and the
    // migration does not stop on a link to a settings row that is not there.
    [Fact]
    public void ActivityLinksToTheSettingsMadeFromItsThresholds()
    {
        WithCoreDatabase((context, connection) =>
        {
            context.Database.Migrate("20220630184511_AddChangeTracking");
            static byte[] Id(byte b) { var id = new byte[16]; id[0] = b; return id; }
            Insert(connection, "SensorTypes", ("ID", Id(1)), ("FullName", "RadEye"));
            Insert(connection, "SensorTypes", ("ID", Id(2)), ("FullName", "Other"));
            Insert(connection, "issuereturn_Activities", ("ID", Id(3)), ("SensorTypeId", Id(1)));
            Insert(connection, "issuereturn_ActivityThresholds", ("ID", Id(4)), ("ActivityId", Id(3)), ("SensorTypeId", Id(1)), ("Name", "Hp10DoseAlarmThreshold"), ("ThresholdValue", "5"));
            Insert(connection, "issuereturn_ActivityThresholds", ("ID", Id(5)), ("ActivityId", Id(3)), ("SensorTypeId", Id(2)), ("Name", "Hp10DoseAlarmThreshold"), ("ThresholdValue", "6"));

            context.Database.Migrate("20220701162652_MigrateThresholdsToSettings");

            using var command = connection.CreateCommand();
            command.CommandText = "select SensorSettingsId from issuereturn_Activities";
            Assert.Equal(Id(4), command.ExecuteScalar());
        });
    }

    // AddRadEyeResult moves EpdResult's wearer to EpdResult_WearerId/EpdResult_WearerName; an EPD result
    // stored before keeps its wearer.
    [Fact]
    public void EpdResultKeepsItsWearerAfterAddRadEyeResult()
    {
        WithCoreDatabase((context, connection) =>
        {
            context.Database.Migrate("20220107133947_ChangeLocalPeakTimesToUtc");
            Insert(connection, "SensorResults", ("ID", new byte[16]), ("SensorResultType", "EpdResult"), ("WearerId", "W1"), ("WearerName", "Ann"));

            context.Database.Migrate("20220210105114_AddRadEyeResult");

            using var command = connection.CreateCommand();
            command.CommandText = "select EpdResult_WearerId || '/' || EpdResult_WearerName from SensorResults";
            Assert.Equal("W1/Ann", command.ExecuteScalar());
        });
    }

    // UpdateSensorResults adds the Hp10 thresholds the model reads as non-nullable doubles; a RadFlash
    // or RadEye result stored before has a number in them.
    [Fact]
    public void RadFlashAndRadEyeResultsHaveThresholdsAfterUpdateSensorResults()
    {
        WithCoreDatabase((context, connection) =>
        {
            context.Database.Migrate("20220210105114_AddRadEyeResult");
            Insert(connection, "SensorResults", ("ID", new byte[16]), ("SensorResultType", "RadFlashResult"));
            Insert(connection, "SensorResults", ("ID", Enumerable.Repeat((byte)1, 16).ToArray()), ("SensorResultType", "RadEyeResult"));

            context.Database.Migrate("20220210160714_UpdateSensorResults");

            using var command = connection.CreateCommand();
            command.CommandText = "select count(*) from SensorResults where coalesce(Hp10DoseAlarmThreshold, RadEyeResult_Hp10DoseAlarmThreshold) = 0"
                + " and coalesce(Hp10DoseRateAlarmThreshold, RadEyeResult_Hp10DoseRateAlarmThreshold) = 0"
                + " and coalesce(Hp10DoseRateWarningThreshold, RadEyeResult_Hp10DoseRateWarningThreshold) = 0";
            Assert.Equal(2L, command.ExecuteScalar());
        });
    }

    // Going back from UpdateReportRevision, a report definition keeps its group and version as
    // ReportId and Revision.
    [Fact]
    public void ReportDefinitionKeepsItsRevisionWhenUpdateReportRevisionIsUndone()
    {
        WithCoreDatabase((context, connection) =>
        {
            context.Database.Migrate("20220913141030_UpdateReportRevision");
            var group = new byte[16];
            group[0] = 7;
            Insert(connection, "ReportDefinitions", ("ID", new byte[16]), ("Revision_GroupId", group), ("Revision_Version", 3));

            context.Database.Migrate("20220907083715_UpdateReportDefinition");

            using var command = connection.CreateCommand();
            command.CommandText = "select ReportId, Revision from ReportDefinitions";
            using var reader = command.ExecuteReader();
            Assert.True(reader.Read());
            Assert.Equal(group, reader.GetFieldValue<byte[]>(0));
            Assert.Equal(3, reader.GetInt32(1));
        });
    }

    // UpdateUserMedicalsDateOnly maps the medical dates to DateOnly; a row stored before in the
    // date-and-offset form still reads.
    [Fact]
    public void UserMedicalDatesReadAsDateOnlyAfterUpdateUserMedicalsDateOnly()
    {
        WithCoreDatabase((context, connection) =>
        {
            context.Database.Migrate("20260425111540_AddIssueReturnRecordIsTaskTransfer");
            context.Database.ExecuteSqlRaw("pragma foreign_keys = 0");
            Insert(connection, "UserMedicals", ("ID", new byte[16]), ("ExaminationDate", "2024-05-01 00:00:00+00:00"),
                ("ExaminationExpiryDate", "2025-05-01 00:00:00+00:00"), ("DeemedDate", "2024-05-02 00:00:00+00:00"));

            context.Database.Migrate("20260426101827_UpdateUserMedicalsDateOnly");

            using var command = connection.CreateCommand();
            command.CommandText = "select ExaminationDate, ExaminationExpiryDate, DeemedDate from UserMedicals";
            using var reader = command.ExecuteReader();
            Assert.True(reader.Read());
            Assert.Equal(new DateOnly(2024, 5, 1), reader.GetFieldValue<DateOnly>(0));
            Assert.Equal(new DateOnly(2025, 5, 1), reader.GetFieldValue<DateOnly>(1));
            Assert.Equal(new DateOnly(2024, 5, 2), reader.GetFieldValue<DateOnly>(2));
        });
    }

    // AddDcsCompatibilityModules replaces ExpirationPeriodInMonths with ExpirationPeriod; a
    // qualification type stored before keeps its period in months and gets no worker type.
    [Fact]
    public void QualificationTypeKeepsItsExpirationPeriodOverAddDcsCompatibilityModules()
    {
        WithCoreDatabase((context, connection) =>
        {
            context.Database.Migrate("20250815145912_AddNumericFieldDefinition");
            Insert(connection, "QualificationTypes", ("ID", new byte[16]), ("ExpirationPeriodInMonths", 6));

            context.Database.Migrate("20250910125914_AddDcsCompatibilityModules");

            using var command = connection.CreateCommand();
            command.CommandText = "select WorkerType is null, ExpirationPeriod_ID is not null, ExpirationPeriod_Quantity, ExpirationPeriod_Unit from QualificationTypes";
            using var reader = command.ExecuteReader();
            Assert.True(reader.Read());
            Assert.True(reader.GetBoolean(0));
            Assert.True(reader.GetBoolean(1));
            Assert.Equal(6.0, reader.GetDouble(2));
            Assert.Equal(1, reader.GetInt32(3));
        });
    }

    // AddLegalDoseAccounting replaces the users' IsEpdLegal/IsTldLegal flags with one mode: a user
    // stored before keeps the accounting its flags chose, and gets its flags back when it is undone.
    [Fact]
    public void UserKeepsItsLegalDoseAccountingOverAddLegalDoseAccounting()
    {
        WithCoreDatabase((context, connection) =>
        {
            context.Database.Migrate("20260429131726_AddUserIsLegalBools");
            Insert(connection, "Roles", ("ID", new byte[16]));
            Insert(connection, "Users", ("ID", new byte[16]), ("IsEpdLegal", true), ("IsTldLegal", false));

            context.Database.Migrate("20260430085950_AddLegalDoseAccounting");
            using var command = connection.CreateCommand();
            command.CommandText = "select LegalDoseAccounting from Users";
            Assert.Equal(2L, command.ExecuteScalar());

            context.Database.Migrate("20260429131726_AddUserIsLegalBools");
            command.CommandText = "select IsEpdLegal * 10 + IsTldLegal from Users";
            Assert.Equal(10L, command.ExecuteScalar());
        });
    }

    static void WithCoreDatabase(Action<DbContext, DbConnection> body) =>
        WithDatabase(() => new CoreDbDesignTimeContextFactory().CreateDbContext([]), body);

    // A new database in a folder of its own, with the service locator the start sets up: it serves
    // the context that a migration reading the live database (AddOptionalUniqueConstraints) makes
    // for itself.
    static void WithDatabase(Func<DbContext> create, Action<DbContext, DbConnection> body)
    {
        var folder = Directory.CreateTempSubdirectory("migtest").FullName;
        Environment.SetEnvironmentVariable("StorageOptions__DefaultAppDataLocation", folder);
        var locator = CallContextServiceLocator.Locator;
        try
        {
            var options = new DbContextOptionsBuilder<CoreDbContext>();
            options.ConfigureDatabaseConnection(new ConfigurationBuilder().AddEnvironmentVariables().Build());
            var services = new ServiceCollection().AddSingleton(options.Options);
            foreach (var type in typeof(Capability).Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(Capability).IsAssignableFrom(t)))
                services.AddSingleton(typeof(Capability), type);
            CallContextServiceLocator.Locator = new ServiceProviderLocator { ServiceProvider = services.BuildServiceProvider() };
            using var context = create();
            context.Database.OpenConnection();
            body(context, context.Database.GetDbConnection());
        }
        finally
        {
            CallContextServiceLocator.Locator = locator;
            Environment.SetEnvironmentVariable("StorageOptions__DefaultAppDataLocation", null);
            SqliteConnection.ClearAllPools();
            Directory.Delete(folder, true);
        }
    }

    // Inserts a row with the given values; other columns that take no NULL and have no default get a plain value.
    static void Insert(DbConnection connection, string table, params (string Name, object Value)[] values)
    {
        var columns = values.ToList();
        using var command = connection.CreateCommand();
        command.CommandText = "select name, type from pragma_table_info(@table) where \"notnull\" = 1 and dflt_value is null";
        command.Parameters.Add(new SqliteParameter("@table", table));
        using (var reader = command.ExecuteReader())
            while (reader.Read())
                if (!columns.Exists(c => c.Name == reader.GetString(0)))
                    columns.Add((reader.GetString(0), reader.GetString(1) switch { "BLOB" => new byte[16], "TEXT" => "", _ => 0 }));
        command.CommandText = $"insert into [{table}] ({string.Join(", ", columns.Select(c => $"[{c.Name}]"))}) values ({string.Join(", ", columns.Select((_, i) => "@p" + i))})";
        command.Parameters.Clear();
        for (var i = 0; i < columns.Count; i++)
            command.Parameters.Add(new SqliteParameter("@p" + i, columns[i].Value));
        command.ExecuteNonQuery();
    }
}
