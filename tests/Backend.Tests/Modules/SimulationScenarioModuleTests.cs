/*
 * Tests scenario timeline points, measurement group links and the scenario validators on an
 * in-memory SQLite core context. Scenario seeds a set with one point, one group, one timeline
 * point at zero and one position holding a value, then clears the tracker. The controller tests
 * check two things. A new timeline point must copy positions and values from the earlier one, and
 * deleting it must remove them. Re-pointing a set's group link must move the values onto the new
 * group. The theory makes one change per case and runs all four validators over the tracked
 * entries; every case but one must throw a ValidationException.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Simulation.Scenario.Controllers;
using QualaNor.Modules.Simulation.Scenario.Validation.EntityValidators;
using QualaNor.SensorTypes.Models;
using Sylenix.Observable.Validation;
using Xunit;

namespace Backend.Tests.Modules;

public class SimulationScenarioModuleTests
{
    /// <summary>The core context on an in-memory SQLite database; saves skip validation, which the tests call themselves.</summary>
    private static CoreDbContext Db(SqliteConnection connection)
    {
        connection.Open();
        var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        return db;
    }

    /// <summary>A scenario with one point, one measurement group and a first timeline point where the point stands with a value of 4.2.</summary>
    private static (ScenarioSimulationSet Set, ScenarioPoint Point, ScenarioMeasurementGroup Group, ScenarioTimelinePoint Start) Scenario(CoreDbContext db)
    {
        var set = new ScenarioSimulationSet { Name = "Plume" };
        // Foreign keys are taken from set.ID, point.ID, start.ID and position.ID before anything
        // is saved, so the seeding relies on each entity having its ID from construction.
        var point = new ScenarioPoint { Name = "Stack", ScenarioSimulationSetId = set.ID, Location = new GpsLocation(51.5, -0.1) };
        var group = new ScenarioMeasurementGroup { Name = "Dose rate" };
        var start = new ScenarioTimelinePoint { ScenarioSimulationSetId = set.ID, Timestamp = TimeSpan.Zero };
        var position = new ScenarioPointPosition { ScenarioPointId = point.ID, TimelinePointId = start.ID, Position = new GpsLocation(51.51, -0.1) };
        db.SimulationSets.Add(set);
        // The link row ties the set to the group, and the value row gives the position 4.2 for
        // that group. Foreign keys are switched off in the connection string, so the database does
        // not constrain the order these rows are inserted in.
        db.AddRange(point, group, start, position,
            new ScenarioSimulationSetMeasurementGroup { ScenarioSimulationSetId = set.ID, ScenarioMeasurementGroupId = group.ID },
            new ScenarioPointPositionMeasurmentGroupValue { ScenarioPointPositionId = position.ID, ScenarioMeasurementGroupId = group.ID, Value = 4.2 });
        db.SaveChanges();
        // Clearing the tracker means each test starts with nothing tracked and reads the seeded
        // rows only from the database.
        db.ChangeTracker.Clear();
        return (set, point, group, start);
    }

    [Fact]
    public void A_new_timeline_point_takes_each_points_position_and_values_from_the_one_before_and_drops_them_when_deleted()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var (set, point, group, _) = Scenario(db);
        var controller = new ScenarioTimelinePointsController(db);
        // Ten minutes after the seeded zero timestamp, so the seeded timeline point is the one
        // before it. Its position (51.51) and value (4.2) are what the test expects to be copied.
        var later = new ScenarioTimelinePoint { ScenarioSimulationSetId = set.ID, Timestamp = TimeSpan.FromMinutes(10) };

        var saved = controller.Save(later);

        Assert.True(saved.Successful, saved.Message);
        db.ChangeTracker.Clear();
        var position = db.ScenarioPointPositions.Single(m => m.TimelinePointId == later.ID);
        Assert.Equal(point.ID, position.ScenarioPointId);
        // Latitude is compared at six decimal places, so the check does not depend on exact double
        // equality of the stored coordinate.
        Assert.Equal(51.51, position.Position.Latitude, 6);
        var value = db.ScenarioPointPositionMeasurmentGroupValues.Single(m => m.ScenarioPointPositionId == position.ID);
        Assert.Equal((group.ID, 4.2), (value.ScenarioMeasurementGroupId, value.Value));

        // The tracker is cleared again so Delete gets only the detached later point. Afterwards
        // exactly one of each seeded row must remain, and the copies must be gone.
        db.ChangeTracker.Clear();
        var deleted = controller.Delete(later);
        Assert.True(deleted.Successful, deleted.Message);
        Assert.Equal(1, db.ScenarioTimelinePoints.Count());
        Assert.Equal(1, db.ScenarioPointPositions.Count());
        Assert.Equal(1, db.ScenarioPointPositionMeasurmentGroupValues.Count());
    }

    [Fact]
    public void A_set_whose_group_is_changed_gets_values_for_the_new_group_so_a_later_timeline_point_can_be_added()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var (set, _, _, _) = Scenario(db);
        var other = new ScenarioMeasurementGroup { Name = "Contamination" };
        db.Add(other);
        db.SaveChanges();
        // The seeded link is read only for its ID, so the save below edits that link in place
        // instead of adding a second one.
        var link = db.ScenarioSimulationSetMeasurementGroups.Single();
        db.ChangeTracker.Clear();

        var changed = new ScenarioSimulationSetMeasurementGroupsController(db).Save(
            new ScenarioSimulationSetMeasurementGroup { ID = link.ID, ScenarioSimulationSetId = set.ID, ScenarioMeasurementGroupId = other.ID });
        Assert.True(changed.Successful, changed.Message);
        db.ChangeTracker.Clear();
        // There is still a single value row, now carrying the new group's ID, so the value was
        // moved rather than duplicated.
        Assert.Equal(other.ID, db.ScenarioPointPositionMeasurmentGroupValues.Single().ScenarioMeasurementGroupId);

        // A later point copies values that now belong to the new group, and this save is expected
        // to succeed.
        var saved = new ScenarioTimelinePointsController(db).Save(new ScenarioTimelinePoint { ScenarioSimulationSetId = set.ID, Timestamp = TimeSpan.FromMinutes(10) });
        Assert.True(saved.Successful, saved.Message);
    }

    [Theory]
    [InlineData("another sensor in the group", true)]
    [InlineData("a sensor twice in the group", false)]
    [InlineData("a group twice in the set", false)]
    [InlineData("an infinite value", false)]
    [InlineData("the last timeline point deleted", false)]
    [InlineData("both timeline points deleted", false)]
    public void Scenario_changes_are_checked_for_duplicates_finite_values_and_a_remaining_timeline_point(string change, bool accepted)
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var (set, _, group, start) = Scenario(db);
        var sensorId = Guid.NewGuid();
        // The group gets one sensor reference before the switch. The first two cases then differ
        // only in whether the second reference reuses this sensor's ID.
        db.Add(new ScenarioMeasurementGroupSensorReference { ScenarioMeasurementGroupId = group.ID, SensorId = sensorId });
        db.SaveChanges();

        switch (change)
        {
            case "another sensor in the group": db.Add(new ScenarioMeasurementGroupSensorReference { ScenarioMeasurementGroupId = group.ID, SensorId = Guid.NewGuid() }); break;
            case "a sensor twice in the group": db.Add(new ScenarioMeasurementGroupSensorReference { ScenarioMeasurementGroupId = group.ID, SensorId = sensorId }); break;
            case "a group twice in the set": db.Add(new ScenarioSimulationSetMeasurementGroup { ScenarioSimulationSetId = set.ID, ScenarioMeasurementGroupId = group.ID }); break;
            // Only the value of a tracked row changes here, so the validators see a modified entry
            // rather than an added one.
            case "an infinite value": db.ScenarioPointPositionMeasurmentGroupValues.Single().Value = double.PositiveInfinity; break;
            // The seeded point is the set's only timeline point, so removing it leaves the set
            // with none.
            case "the last timeline point deleted": db.Remove(db.ScenarioTimelinePoints.Single(m => m.ID == start.ID)); break;
            case "both timeline points deleted":
                // A second point is saved first, so this case removes every timeline point of the
                // set at once rather than only the last one.
                db.Add(new ScenarioTimelinePoint { ScenarioSimulationSetId = set.ID, Timestamp = TimeSpan.FromMinutes(5) });
                db.SaveChanges();
                db.RemoveRange(db.ScenarioTimelinePoints.ToList());
                break;
        }
        // The change itself stays unsaved. The request is built from every tracked entry, so the
        // validators see pending added, modified and deleted entries alongside the stored rows.
        var request = new DbValidationRequest(db.ChangeTracker.Entries().ToArray());
        // All four validators run in every case, so a case throws if any one of them rejects it.
        // Only the extra distinct sensor is expected to pass all four.
        var validate = () =>
        {
            new MeasurementGroupSensorReferenceValidator().Validate(db, request);
            new ScenarioSimulationSetMeasurementGroupValidator().Validate(db, request);
            new ScenarioPointPositionMeasurementGroupValueValidator().Validate(db, request);
            new ScenarioTimelinePointValidator().Validate(db, request);
        };

        if (accepted)
            validate();
        else
            Assert.Throws<ValidationException>(validate);
    }
}
