/*
 * Tests the simulation module at three levels. A handler test checks that a sensor in a running
 * simulation set has its readings overwritten with the configured value and flagged as simulated,
 * while other sensors' readings pass through unchanged. A theory runs the set and scenario point
 * validators over the tracker's entries for several changes. A host test starts a set simulation
 * whose run is past its stated end and counts service scopes, to show its sensors keep ticking
 * because recorded pause time moves the end later.
 */
using Backend.Tests.Web;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Database.Validation;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Modules.Simulation;
using QualaNor.Modules.Simulation.Validation.EntityValidators;
using QualaNor.Providers;
using QualaNor.SensorTypes.Epd;
using QualaNor.TableStorage;
using Sylenix.Observable.Validation;
using Xunit;

namespace Backend.Tests.Modules;

public class SimulationModuleTests
{
    /// <summary>The core context on an in-memory SQLite database; saves skip validation, which the tests call themselves.</summary>
    private static CoreDbContext Db(SqliteConnection connection)
    {
        // Opening the connection first keeps the single in-memory database alive for the whole
        // test, since SQLite drops it when its last connection closes.
        connection.Open();
        var db = new CoreDbContext(AuthContext.FullSystemAccess, null, new DbContextOptionsBuilder<CoreDbContext>().UseSqlite(connection).Options, null, false, null);
        db.Database.EnsureCreated();
        db.SaveChangesOptions.SuppressValidation = true;
        return db;
    }

    [Fact]
    public void While_a_set_runs_its_sensors_readings_take_the_configured_values_and_are_marked_simulated()
    {
        // Foreign keys are off, so configurations and runs can name sensor IDs that have no asset
        // rows.
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        Guid simulated = Guid.NewGuid(), other = Guid.NewGuid();
        var set = new SimulationSet { Name = "Leak drill" };
        db.SimulationSets.Add(set);
        // The run is started now and given no end time, so the set is running when the handler
        // processes the packets.
        db.SimulationRuns.Add(new SimulationRun { SimulationSetId = set.ID, StartTime = DateTimeOffset.UtcNow });
        db.SimulationSensorConfigurations.Add(new SimulationSensorConfiguration
        {
            SimulationSetId = set.ID, SensorId = simulated,
            MeasurementModels = [new NumericSimulationMeasurementConfig { Mode = SimulationMode.Hold, PropertyName = nameof(EpdMeasurement.Hp10DoseRate), Value = 12.5, IsEnabled = true }],
        });
        db.SaveChanges();
        // Each call sends a fresh reading of 0.1 in a one-reading packet and returns that same
        // object. This lets the asserts see the changes the handler made in place.
        EpdMeasurement Process(Guid sensorId)
        {
            var reading = new EpdMeasurement { Hp10DoseRate = 0.1 };
            new SimulationHandler().Process(new MeasurementPacket { SensorID = sensorId, Measurements = [reading] }, db);
            return reading;
        }

        var reading = Process(simulated);
        Assert.Equal(12.5, reading.Hp10DoseRate);
        Assert.True(reading.Kind.HasFlag(MeasurementKind.Simulated));

        // The other sensor has no configuration in the set, so its reading keeps 0.1 and gets no
        // Simulated flag.
        var untouched = Process(other);
        Assert.Equal(0.1, untouched.Hp10DoseRate);
        Assert.False(untouched.Kind.HasFlag(MeasurementKind.Simulated));
    }

    [Theory]
    [InlineData("new name", true)]
    [InlineData("name taken", false)]
    [InlineData("set has run", false)]
    [InlineData("zero hot zone", false)]
    public void Simulation_sets_need_a_free_name_and_no_run_and_scenario_points_a_hot_zone(string change, bool accepted)
    {
        using var connection = new SqliteConnection("Data Source=:memory:;Foreign Keys=False");
        using var db = Db(connection);
        var stored = new SimulationSet { Name = "Drill A" };
        db.SimulationSets.Add(stored);
        db.SaveChanges();

        // Only the name-taken case reuses the stored set's name, Drill A. Every other case uses
        // Drill B.
        var set = new SimulationSet { Name = change == "name taken" ? "Drill A" : "Drill B" };
        db.SimulationSets.Add(set);
        // Saving here stores the added set. Renaming it afterwards leaves it modified while a run
        // for it exists, and the validator must refuse that.
        if (change == "set has run")
        {
            db.SimulationRuns.Add(new SimulationRun { SimulationSetId = set.ID, StartTime = DateTimeOffset.UtcNow });
            db.SaveChanges();
            set.Name = "Drill C";
        }
        // Only the zero-hot-zone case gives the point a radius of 0 km. Every other case uses 0.5
        // km, so that case fails for the radius alone.
        var point = new ScenarioPoint { Name = "Stack", ScenarioSimulationSetId = set.ID, HotZoneRadiusKm = change == "zero hot zone" ? 0 : 0.5 };
        db.ScenarioPoints.Add(point);
        // The request takes every tracked entry, including the already saved Drill A set, so the
        // name check can see both names. Both validators run in one action, so a case counts as
        // rejected if either one throws.
        var request = new DbValidationRequest(db.ChangeTracker.Entries().ToArray());
        var validate = () =>
        {
            new SimulationSetValidator().Validate(db, request);
            new ScenarioPointValidator().Validate(db, request);
        };

        if (accepted)
            validate();
        else
            Assert.Throws<ValidationException>(validate);
    }
}

[Collection(nameof(StartTests))]
public class SimulationSetRunTests
{
    [Fact]
    public async Task An_adhoc_run_keeps_its_sensors_running_until_its_end_moved_later_by_the_time_paused()
    {
        using var host = new BackEndHost();
        var sensor = new Sensor { AssetTypeId = new Guid("7D7D09D3-256A-4C15-9318-F86BEA6AE1F0"), SerialNo = "S-200", Name = "S-200", IsEnabled = true };
        var set = new SimulationSet { Name = "Leak drill" };
        using (var db = host.Db())
        {
            db.Assets.Add(sensor);
            db.SimulationSets.Add(set);
            db.SimulationSensorConfigurations.Add(new SimulationSensorConfiguration { SimulationSetId = set.ID, SensorId = sensor.ID, MeasurementTypeName = "EpdMeasurement", Interval = TimeSpan.FromMilliseconds(50) });
            // The run ends within a second, which a recorded pause of a minute moves later.
            db.SimulationRuns.Add(new SimulationRun { SimulationSetId = set.ID, StartTime = DateTimeOffset.UtcNow, EndTime = DateTimeOffset.UtcNow.AddSeconds(1), TimeSpentPaused = TimeSpan.FromMinutes(1) });
            db.SaveChanges();
        }
        // The counting factory is handed to each sensor simulation the set simulation creates, so
        // every scope they open shows up in Created.
        var scopes = new CountingScopes(host.Services.GetRequiredService<IServiceScopeFactory>());
        var simulation = new SensorSetSimulation(set, host.Services.GetRequiredService<IHostApplicationLifetime>(), c => new SensorSimulation(c, scopes, null));

        simulation.Start();
        // After 1.5 s the run's stated end time, one second after its start, has passed. The count
        // taken here is the baseline.
        await Task.Delay(1500);
        var ticks = scopes.Created;
        // Waits up to 10 s for at least one more scope. A run stopped at its unmoved end would
        // create none, and the assert below reports both counts.
        await Backend.Tests.Client.ClientOnBackEnd.Until(() => scopes.Created > ticks, seconds: 10);
        simulation.Cancel();

        Assert.True(scopes.Created > ticks, $"{ticks} ticks past the end unmoved, {scopes.Created} after");
    }

    /// <summary>
    /// Counts the scopes a sensor simulation creates, one a tick.
    /// </summary>
    private sealed class CountingScopes(IServiceScopeFactory inner) : IServiceScopeFactory
    {
        public int Created;
        public IServiceScope CreateScope()
        {
            // Interlocked keeps the count correct when simulations on other threads create scopes
            // while the test reads it.
            Interlocked.Increment(ref Created);
            return inner.CreateScope();
        }
    }
}
