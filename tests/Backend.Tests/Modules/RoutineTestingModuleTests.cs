/*
 * Tests routine testing: how a calibration result's expiry date is worked out, and that a probe
 * keeps its failure state when its host asset fails the same test. On a running back end, it also
 * tests that enabling a calibration definition fills in asset due dates. The first two tests run
 * on an in-memory SQLite database from Db, with save validation suppressed. They call the
 * calculator or the state manager directly. The last test goes through the host's own database
 * context and SaveChanges.
 */
using Backend.Tests.Web;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Modules.RoutineTesting.Utils;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Epd;
using Xunit;

namespace Backend.Tests.Modules;

public class RoutineTestingModuleTests
{
    /// <summary>The core context on an in-memory SQLite database; saves skip validation.</summary>
    private static CoreDbContext Db(SqliteConnection connection)
    {
        connection.Open();
        var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        return db;
    }

    /// <summary>
    /// Midnight UTC on the given day, so expected and computed dates compare exactly.
    /// </summary>
    private static DateTimeOffset Day(int year, int month, int day) => new(year, month, day, 0, 0, 0, TimeSpan.Zero);

    [Fact]
    public void A_passed_calibration_expires_an_interval_later_or_an_interval_after_the_last_expiry_when_renewed_early()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var instrument = new Sensor { SerialNo = "EPD-9", AssetType = new EpdSensorType().SensorTypes.First() };
        // A yearly calibration that may be renewed up to a month before the current expiry.
        var yearly = new CalibrationDefinition { Name = "Annual", Code = "CAL", IsEnabled = true,
            Interval = new DateTimeInterval(1, DateTimeIntervalUnit.Year), EarlyRenewalPeriod = new DateTimeInterval(1, DateTimeIntervalUnit.Month) };
        db.Assets.Add(instrument);
        db.RoutineTestDefinitions.Add(yearly);
        // The stored pass expires on 1 June 2025, and the later results are measured against it.
        db.RoutineTestResults.Add(new CalibrationResult { AssetId = instrument.ID, RoutineTestDefinitionId = yearly.ID, State = RoutineTestResultState.Passed, Timestamp = Day(2024, 6, 1), ExpiryDate = Day(2025, 6, 1) });
        db.SaveChanges();
        var calculator = new RoutineTestExpiryDateCalculator(db);
        DateTimeOffset? Expiry(DateTimeOffset at, RoutineTestResultState state = RoutineTestResultState.Passed) =>
            calculator.GetExpiryDate(new CalibrationResult { AssetId = instrument.ID, RoutineTestDefinitionId = yearly.ID, State = state, Timestamp = at });

        // 1 April 2025 is more than a month before that expiry, so the year counts from the test
        // itself: 1 April 2026.
        Assert.Equal(Day(2026, 4, 1), Expiry(Day(2025, 4, 1)));
        // 20 May 2025 falls within the month before expiry, so a year is added to the old expiry
        // instead: 1 June 2026.
        Assert.Equal(Day(2026, 6, 1), Expiry(Day(2025, 5, 20)));
        // A failed result gets no expiry date.
        Assert.Null(Expiry(Day(2025, 5, 20), RoutineTestResultState.Failed));
    }

    [Fact]
    public void A_probe_keeps_its_own_failed_state_when_its_linked_asset_fails_the_same_state()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var overdue = new AssetState { Name = "Overdue" };
        // Failing this calibration is set to put an asset into the Overdue state.
        var calibration = new CalibrationDefinition { Name = "Annual", Code = "CAL", IsEnabled = true, FailureStateId = overdue.ID,
            Interval = new DateTimeInterval(1, DateTimeIntervalUnit.Year) };
        var hostType = new CustomAssetType { Name = "Meter" };
        var probeType = new CustomAssetType { Name = "Probe", IsProbe = true };
        // The host's schedule rows come first (lower id), ahead of the probe's own.
        var probe = new CustomAsset { ID = new Guid("20000000-0000-0000-0000-000000000000"), Name = "P-1", AssetType = probeType };
        // The host links to the probe through ProbeId; both asset types carry the same
        // calibration, and no calibration results are stored for either asset.
        var host = new CustomAsset { ID = new Guid("10000000-0000-0000-0000-000000000000"), Name = "M-1", AssetType = hostType, ProbeId = probe.ID };
        db.AddRange(overdue, calibration, hostType, probeType, host, probe,
            new AssetTypeRoutineTestDefinitionRelationship { AssetTypeId = hostType.ID, RoutineTestDefinitionId = calibration.ID },
            new AssetTypeRoutineTestDefinitionRelationship { AssetTypeId = probeType.ID, RoutineTestDefinitionId = calibration.ID });
        db.SaveChanges();

        // Only the probe's state is recomputed, and its new state link is added to the context
        // without being saved, hence the check on Local.
        new AssetStateManager(db).UpdateAssetState(probe.ID);

        Assert.Contains(db.AssetStateRelationships.Local, m => m.AssetId == probe.ID && m.StateId == overdue.ID);
    }
}

/// <summary>
/// Runs in the StartTests collection on a full back end, one test at a time with the others there.
/// </summary>
[Collection(nameof(StartTests))]
public class CalibrationDueDateMonitorTests
{
    private static DateTimeOffset Day(int year, int month, int day) => new(year, month, day, 0, 0, 0, TimeSpan.Zero);

    [Fact]
    public void Enabling_a_calibration_definition_sets_the_calibration_due_date_of_the_assets_of_its_asset_types()
    {
        using var host = new BackEndHost();
        using var db = host.Db();
        // Suppressed so the setup rows need not pass the validators.
        db.SaveChangesOptions.SuppressValidation = true;
        var meterType = new CustomAssetType { Name = "Meter" };
        var meter = new CustomAsset { Name = "M-1", SerialNo = "M-1", AssetType = meterType };
        // Starts disabled, so the first save stores the data before the definition takes effect.
        var calibration = new CalibrationDefinition { Name = "Annual", Code = "CAL", IsEnabled = false, Interval = new DateTimeInterval(1, DateTimeIntervalUnit.Year) };
        db.AddRange(calibration, meterType, meter,
            new AssetTypeRoutineTestDefinitionRelationship { AssetTypeId = meterType.ID, RoutineTestDefinitionId = calibration.ID },
            new CalibrationResult { AssetId = meter.ID, RoutineTestDefinitionId = calibration.ID, State = RoutineTestResultState.Passed, Timestamp = Day(2024, 6, 1), ExpiryDate = Day(2025, 6, 1) });
        db.SaveChanges();

        calibration.IsEnabled = true;
        // Only the IsEnabled change is saved here; the due date must follow from it.
        db.SaveChanges();

        // A second context reads the asset as stored rather than the tracked copy.
        using var check = host.Db();
        // The due date is expected to equal the expiry of the asset's passed result.
        Assert.Equal(Day(2025, 6, 1), check.Assets.Single(m => m.ID == meter.ID).CalculatedCalibrationDueDate);
    }
}
