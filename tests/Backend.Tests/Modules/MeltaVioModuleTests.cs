/*
 * Tests the instrument move module. The tests cover which issued instruments are still
 * outstanding, how removing an asset's latest move restores its zone, the issued report's facility
 * column, and the validator for working life extensions of radioactive sources. Each database test
 * opens a fresh in-memory SQLite connection, creates the core schema and suppresses save
 * validation. It then calls the sanitizer, controller or validator directly. Move links one asset
 * to a batch, and the batch's number and move type decide how issue and return moves pair up.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json.Linq;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.Database.Sanitization.EntitySanitizers;
using QualaNor.Core.Database.Sanitization.EntitySanitizers.Interfaces;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Modules.MeltaVio.Controllers;
using QualaNor.Modules.MeltaVio.Models.Filters;
using QualaNor.Modules.MeltaVio.Validation.EntityValidators;
using QualaNor.SensorTypes.Epd;
using Sylenix.Observable.Validation;
using Xunit;

namespace Backend.Tests.Modules;

public class MeltaVioModuleTests
{
    private static InstrumentMoveRecord Move(BatchMoveRecord batch, Guid assetId) => new() { BatchMoveRecord = batch, AssetId = assetId };

    [Fact]
    public void An_issued_instrument_is_outstanding_until_a_return_in_the_same_batch_names_it()
    {
        // returnedElsewhere is returned only in another batch, B2, so it is still expected to
        // count as outstanding.
        Guid returned = Guid.NewGuid(), outstanding = Guid.NewGuid(), returnedElsewhere = Guid.NewGuid();
        var issue = new BatchMoveRecord { BatchNo = "B1", MoveType = MoveType.Issue };
        var returnOfIssue = new BatchMoveRecord { BatchNo = "B1", MoveType = MoveType.Return };
        var otherReturn = new BatchMoveRecord { BatchNo = "B2", MoveType = MoveType.Return };
        var moves = new[]
        {
            Move(issue, returned), Move(issue, outstanding), Move(issue, returnedElsewhere),
            Move(returnOfIssue, returned), Move(otherReturn, returnedElsewhere),
        };

        // Runs in memory; the expected result keeps the issue moves whose asset has no return in
        // the same batch number, in their original order.
        var issuedNotReturned = moves.AsQueryable().GetIssuedNotReturned().Select(m => m.AssetId).ToArray();

        Assert.Equal(new[] { outstanding, returnedElsewhere }, issuedNotReturned);
    }

    [Fact]
    public void Removing_the_latest_move_of_an_asset_puts_it_back_in_the_zone_of_the_move_before()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        connection.Open();
        using var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        var asset = new CustomAsset { SerialNo = "A-1" };
        // The IssuePeriod dates order the two batches: B1 in January, B2 in February, so the B2
        // move is the latest.
        var earlier = new BatchMoveRecord { BatchNo = "B1", ZoneId = Guid.NewGuid(), IssuePeriod = new DateTimeOffset(2024, 1, 1, 0, 0, 0, TimeSpan.Zero) };
        var later = new BatchMoveRecord { BatchNo = "B2", ZoneId = Guid.NewGuid(), IssuePeriod = new DateTimeOffset(2024, 2, 1, 0, 0, 0, TimeSpan.Zero) };
        var latest = Move(later, asset.ID);
        db.AddRange(asset, earlier, later, Move(earlier, asset.ID), latest);
        db.SaveChanges();

        // The removal is only tracked, not saved, and the sanitizer is called on that pending
        // change directly.
        db.InstrumentMoveRecords.Remove(latest);
        new AssetCurrentMoveZoneSanitizer().Sanitize(db, new SaveRequest());

        // The asset must now carry the zone of the January batch, the move that is left.
        Assert.Equal(earlier.ZoneId, asset.CurrentMoveZoneId);
    }

    [Fact]
    public void The_issued_report_names_the_facility_of_the_zone()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        connection.Open();
        // Each call makes a new context on the same open connection, so the second context reads
        // what the first one saved instead of tracked objects.
        CoreDbContext Db() => new(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null) { SaveChangesOptions = { SuppressValidation = true } };
        using (var db = Db())
        {
            db.Database.EnsureCreated();
            var zone = new Zone { Name = "Store", Facility = new Facility { Name = "North site" } };
            var issue = new BatchMoveRecord { BatchNo = "B1", MoveType = MoveType.Issue, Zone = zone, IssuePeriod = new DateTimeOffset(2025, 3, 1, 0, 0, 0, TimeSpan.Zero) };
            // Saving the move also inserts its batch, zone, facility and sensor through the
            // navigations.
            db.Add(new InstrumentMoveRecord { BatchMoveRecord = issue, Asset = new Sensor { SerialNo = "EPD-1", AssetType = new EpdSensorType().SensorTypes.First() } });
            db.SaveChanges();
        }

        using var check = Db();
        // Nothing is tracked by this context, so the facility name has to come from the query; the
        // empty filter sets no limits.
        var response = new MeltaVioReportsController(check).GetIssued(new BatchMoveRecordIndexFilter());

        Assert.True(response.Successful, response.Message);
        // Reads the data as JSON: FacilityName of the first row in the first entry of Report.
        Assert.Equal("North site", (string)JObject.FromObject(response.Data)["Report"]![0]!["Rows"]![0]!["FacilityName"]);
    }

    /// <summary>
    /// A 2024 start is earlier than the stored 2025 extension and is rejected; a 2026 start is
    /// later and is accepted.
    /// </summary>
    [Theory]
    [InlineData(2024, false)]
    [InlineData(2026, true)]
    public void A_new_working_life_extension_is_accepted_only_as_the_latest_of_its_source(int startYear, bool accepted)
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        connection.Open();
        using var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        // Every extension lasts a year and repeats yearly, and each gets a new test definition ID,
        // so the two extensions share only their source.
        RadioactiveSourceWorkingLifeExtension Extension(Guid sourceId, int year) => new()
        {
            RadioactiveSourceId = sourceId, RoutineTestDefinitionId = Guid.NewGuid(), StartDate = new DateTimeOffset(year, 1, 1, 0, 0, 0, TimeSpan.Zero),
            Duration = new DateTimeInterval(1, DateTimeIntervalUnit.Year), Interval = new DateTimeInterval(1, DateTimeIntervalUnit.Year),
        };
        var source = new RadioactiveSource { SerialNo = "CS-137-1", AssetType = new QualaNor.SensorTypes.RadioactiveSource.RadioactiveSourceType { Name = "Cs-137" } };
        db.AddRange(source, Extension(source.ID, 2025));
        db.SaveChanges();

        db.RadioactiveSourceWorkingLifeExtensions.Add(Extension(source.ID, startYear));
        // The tracked entries hold the stored source and 2025 extension as unchanged, plus the new
        // extension as added.
        var validate = () => new RadioactiveSourceWorkingLifeExtensionValidator().Validate(db, new DbValidationRequest(db.ChangeTracker.Entries().ToArray()));

        if (accepted)
            validate();
        else
            Assert.Throws<ValidationException>(validate);
    }
}
