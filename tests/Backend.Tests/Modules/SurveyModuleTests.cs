/*
 * Tests the survey module's sample points against an in-memory SQLite database. Saving a point
 * through the GPS sample point controller must fill in its position relative to the vehicle's
 * reference centre and add a measurement row. The sample point validator must refuse changes to a
 * point whose sensor is not a survey vehicle. Completing a point must be an action of the edit
 * capability only. Each test builds its own context and runs validation by hand.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication.Permissions;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using QualaNor.Modules.IssueReturn.Authorization.Capabilities.DoseLimit;
using QualaNor.Modules.Survey.Controllers;
using QualaNor.Modules.Survey.Models;
using QualaNor.Modules.Survey.Validation.EntityValidators;
using QualaNor.SensorTypes.Epd;
using QualaNor.SensorTypes.EpVehicle;
using QualaNor.SensorTypes.Models;
using Sylenix.Observable.Validation;
using Xunit;

namespace Backend.Tests.Modules;

public class SurveyModuleTests
{
    /// <summary>The core context on an in-memory SQLite database; saves skip validation, which the tests call themselves.</summary>
    private static CoreDbContext Db(SqliteConnection connection)
    {
        // Opening first keeps the in-memory database alive while the context opens and closes its
        // own use of the connection.
        connection.Open();
        var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        return db;
    }

    /// <summary>A survey vehicle whose reference centre stands at 0°N 0°E.</summary>
    private static EpVehicleSensor Vehicle(CoreDbContext db)
    {
        var centre = new GpsReferencePoint { Name = "Centre", Location = new GpsLocation(0, 0) };
        var vehicle = new EpVehicleSensor { SerialNo = "EPV-1", AssetType = new EpVehicleSensorType().SensorTypes.Single(), CenterPoint = centre };
        db.Assets.Add(vehicle);
        db.SaveChanges();
        // Clearing the tracker after the save detaches the vehicle and its centre, so later
        // queries load them from the database rather than returning these tracked objects.
        db.ChangeTracker.Clear();
        return vehicle;
    }

    [Fact]
    public void A_saved_sample_point_gets_its_bearing_and_distance_from_the_vehicles_centre_and_a_measurement()
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var vehicle = Vehicle(db);
        // The point sits 0.1° east of the centre on the equator. Its empty ID makes the controller
        // treat it as new.
        var point = new GpsSamplePoint { ID = Guid.Empty, UserId = Guid.NewGuid(), SensorId = vehicle.ID, Location = new GpsLocation(0, 0.1), Timestamp = DateTimeOffset.UtcNow };

        var saved = new GpsSamplePointsController(db, null).Save(new SaveSamplePointRequest { SamplePoint = point, MeasurementTimestamp = DateTime.UtcNow });

        Assert.True(saved.Successful, saved.Message);
        db.ChangeTracker.Clear();
        var stored = db.GpsSamplePoints.Single();
        Assert.Equal(vehicle.CenterPointId, stored.CenterPointId);
        // Due east gives a bearing of 90°, and 0.1° of longitude on the equator is about 11.12 km
        // (40,030 km / 360 × 0.1). The precision argument rounds both values, to three and one
        // decimals.
        Assert.Equal(90, stored.DegreesFromCenter!.Value, 3);
        Assert.Equal(11.12, stored.DistanceFromCenterKm!.Value, 1);
        var measurement = db.SamplePointMeasurements.Single();
        Assert.Equal((stored.ID, vehicle.ID), (measurement.SamplePointId, measurement.SensorId));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void A_sample_point_can_be_changed_only_while_its_sensor_is_a_survey_vehicle(bool byVehicle)
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        // The non-vehicle case uses a plain sensor of the first EPD sensor type. The vehicle case
        // relies on Vehicle, which has already saved its sensor.
        var sensorId = byVehicle ? Vehicle(db).ID : db.Assets.Add(new Sensor { SerialNo = "EPD-3", AssetType = new EpdSensorType().SensorTypes.First() }).Entity.ID;
        db.SaveChanges();
        var point = new GpsSamplePoint { UserId = Guid.NewGuid(), SensorId = sensorId, Location = new GpsLocation(0, 0.1) };
        db.SamplePoints.Add(point);
        db.SaveChanges();

        // Changing the status turns the stored point into a modified entry, which the validator
        // then checks against its sensor.
        point.Status = SamplePointStatus.Completed;
        var validate = () => new SamplePointValidator().Validate(db, new DbValidationRequest(db.ChangeTracker.Entries().ToArray()));

        if (byVehicle)
            validate();
        else
            Assert.Throws<ValidationException>(validate);
    }

    [Fact]
    public void Completing_a_sample_point_needs_the_edit_capability_not_the_view_one()
    {
        // Collects the resource paths of a capability's action permissions only, leaving out every
        // other resource type.
        static string[] Actions(QualaNor.Core.Authentication.Capabilities.Abstractions.Capability capability)
            => capability.Permissions.Where(m => m.ResourceType == AclResourceType.Action).Select(m => m.ResourcePath).ToArray();

        Assert.DoesNotContain("/SamplePoints/CompleteSamplePoint", Actions(new CanViewSamplePointsCapability()));
        Assert.Contains("/SamplePoints/CompleteSamplePoint", Actions(new CanEditSamplePointsCapability()));
    }
}
