/*
 * Runs one simulation set as a background task that lasts the set's duration plus any time its run
 * spends paused. Start finds or creates the SimulationRun row that holds the start and end times.
 * For non-scenario sets it then starts a SensorSimulation for each generating sensor
 * configuration. While the run is active, it follows database saves to stop, restart or start
 * sensors whose configurations change. Cancel signals the task and blocks until it ends, and every
 * ending deletes the run row.
 */
using Sylenix.CS.Universal.Concurrency;
using Sylenix.Logging;
using Sylenix.Observable.EntityFramework;
using Sylenix.Observable.EventArguments;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Simulation;
using QualaNor.Core.Database;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.Simulation;

public class SensorSetSimulation
{
    private CancellationTokenSource cancellationTokenSource;
    private Task simulationTask;

    private readonly IHostApplicationLifetime appLifetime;
    private readonly SimulationSet simulationSet;
    private readonly SensorSimulationFactory sensorSimulationFactory;
    /// <summary>
    /// Sensor simulations keyed by sensor configuration ID. Both the simulation task and the
    /// SavedChanges handler write to it, and the handler may run on other threads.
    /// </summary>
    private readonly ThreadSafeDictionary<Guid, SensorSimulation> activeSensorSimulations = [];


    #region Constructors

    public SensorSetSimulation(SimulationSet simulationSet, IHostApplicationLifetime appLifetime, SensorSimulationFactory simulationSensorTaskFactory)
    {
        this.simulationSet = simulationSet;
        this.appLifetime = appLifetime;
        this.sensorSimulationFactory = simulationSensorTaskFactory;
    }

    #endregion


    #region Other

    private static ILogger log => LogHelper.GetLogger<SensorSetSimulation>();

    /// <summary>
    /// Cancels the token when a run is active and then blocks the caller until the task finishes.
    /// When no run is active the source is null, so only the wait on any earlier task remains.
    /// </summary>
    public virtual void Cancel()
    {
        this.cancellationTokenSource?.Cancel();

        this.simulationTask?.GetAwaiter().GetResult();
    }

    public virtual void Start()
    {
        this.cancellationTokenSource = new CancellationTokenSource();

        this.simulationTask = Task.Run(async () =>
        {
            try
            {
                SimulationRun currentSimulationRun = null;
                using (var db = new CoreDbContext(AuthContext.FullSystemAccess))
                {
                    // An existing run row makes the task keep its stored start and end times
                    // instead of opening a new window. More than one row for the set makes
                    // SingleOrDefault throw, which the outer catch logs.
                    currentSimulationRun = db.SimulationRuns.SingleOrDefault(x => x.SimulationSetId == this.simulationSet.ID);
                }

                var startTime = currentSimulationRun?.StartTime ?? DateTime.UtcNow;
                // With no run row, the start is now and the end is start plus Duration: starting
                // at 10:00 with a two-hour duration ends at 12:00.
                var endTime = currentSimulationRun?.EndTime ?? (startTime + this.simulationSet.Duration);

                using var cts = this.cancellationTokenSource;
                // The linked token fires on a Cancel call or when the host begins stopping.
                using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, cts.Token, this.appLifetime.ApplicationStopping);

                try
                {
                    this.cancellationTokenSource = cts;
                    // The handler is added only after the run row is read and is removed in the
                    // finally, so configuration saves are followed only while this run is active.
                    EfObservableDbTracker.SavedChanges += this.EfObservableDbTracker_SavedChanges;

                    log.Info(m => m("Started the '{0}' simulation.", this.simulationSet.Name));

                    if (currentSimulationRun == null)
                    {
                        using (var db = new CoreDbContext(AuthContext.FullSystemAccess))
                        {
                            var simulationRun = new SimulationRun
                            {
                                SimulationSetId = this.simulationSet.ID,
                                StartTime = startTime,
                                EndTime = endTime
                            };

                            db.SimulationRuns.Add(simulationRun);

                            currentSimulationRun = simulationRun;

                            db.SaveChanges();
                        }
                    }

                    // Scenario sets only wait until the raw end time. Every other set starts its
                    // sensor simulations and waits out the end time plus pauses.
                    switch (this.simulationSet)
                    {
                        case ScenarioSimulationSet: await this.ScenarioTask(endTime, linkedCts).ConfigureAwait(false); break;
                        default: await this.AdhocTask(endTime, currentSimulationRun, linkedCts).ConfigureAwait(false); break;
                    }

                    // This loop extends the wait by the paused time. It re-reads that time after
                    // each delay, because pauses may grow while waiting.
                    while (GetRemainingTime(endTime, currentSimulationRun) > TimeSpan.Zero)
                    {
                        var remainingTime = GetRemainingTime(endTime, currentSimulationRun);
                        await Task.Delay(remainingTime, linkedCts.Token).ConfigureAwait(false);
                    }

                    log.Info(m => m("Finished the '{0}' simulation.", this.simulationSet?.Name));
                }
                catch (OperationCanceledException) when (cts.IsCancellationRequested)
                {
                    // The filters are checked in order, so a Cancel call during application
                    // shutdown is logged as a user cancellation. Other exceptions pass through the
                    // finally to the outer catch.
                    log.Warn(m => m("User cancelled the '{0}' simulation.", this.simulationSet?.Name));
                }
                catch (OperationCanceledException) when (this.appLifetime.ApplicationStopping.IsCancellationRequested)
                {
                    log.Info(m => m("Cancelled the '{0}' simulation because the application is stopping.", this.simulationSet?.Name));
                }
                finally
                {
                    this.cancellationTokenSource = null;
                    EfObservableDbTracker.SavedChanges -= this.EfObservableDbTracker_SavedChanges;

                    // The run row is deleted whatever the outcome, so the next Start begins a
                    // fresh time window instead of resuming.
                    using (var db = new CoreDbContext(AuthContext.FullSystemAccess))
                    {
                        var simulationRun = db.SimulationRuns.Single(x => x.ID == currentSimulationRun.ID);
                        db.SimulationRuns.Remove(simulationRun);
                        db.SaveChanges();
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception is caught here, so the task never faults and the wait in Cancel
                // never rethrows.
                log.Error(m => m("An error occurred when running the '{0}' simulation for sensor with ID '{1}'.", this.simulationSet?.Name, this.simulationSet?.ID), ex);
            }
        }

        );
    }   

    /// <summary>
    /// Reads the run fresh and without tracking, so pause time saved elsewhere is seen. With an end
    /// of 12:00, 15 minutes paused and now at 11:50, 25 minutes remain. A negative result means the
    /// end has passed.
    /// </summary>
    private TimeSpan GetRemainingTime(DateTimeOffset endTime, SimulationRun currentSimulationRun)
    {
        using (var db = new CoreDbContext(AuthContext.FullSystemAccess))
        {
            var simulationRun = db.SimulationRuns.AsNoTracking().Single(x => x.ID == currentSimulationRun.ID);
            var remainingTime = endTime + simulationRun.GetTimeSpentPaused() - DateTimeOffset.UtcNow;

            return remainingTime;
        }
    }

    /// <summary>
    /// Starts no sensors and ignores pauses; the caller's loop adds the paused time afterwards.
    /// </summary>
    private async Task ScenarioTask(DateTimeOffset endTime, CancellationTokenSource linkedCts)
    {
        var remainingTime = endTime - DateTimeOffset.UtcNow;

        if (remainingTime > TimeSpan.Zero)
        {
            await Task.Delay(remainingTime, linkedCts.Token).ConfigureAwait(false);
        }
    }

    private async Task AdhocTask(DateTimeOffset endTime, SimulationRun currentSimulationRun, CancellationTokenSource linkedCts)
    {
        try
        {
            using (var db = new CoreDbContext(AuthContext.FullSystemAccess))
            {
                // Only configurations of type Generate are started here. AsNoTracking keeps the
                // loaded entities detached from the short-lived context.
                var sensorConfigurations = db.SimulationSensorConfigurations.AsNoTracking().Where(x => x.SimulationSetId == this.simulationSet.ID && x.SensorConfigurationType == SimulationSensorConfigurationType.Generate).ToList();

                foreach (var sensorConfiguration in sensorConfigurations)
                {
                    this.StartSensorSimulation(sensorConfiguration);
                }
            }

            // The sensors run to the end moved later by the time spent paused, as the run does, so
            // the remaining time is re-read after every delay.
            var remainingTime = GetRemainingTime(endTime, currentSimulationRun);

            while (remainingTime > TimeSpan.Zero)
            {
                await Task.Delay(remainingTime, linkedCts.Token).ConfigureAwait(false);
                remainingTime = GetRemainingTime(endTime, currentSimulationRun);
            }
        }
        finally
        {
            // Runs on completion, cancellation or error and stops every sensor simulation then in
            // the dictionary. Entries are not removed here.
            foreach (var sensor in this.activeSensorSimulations.Values)
            {
                sensor.Stop();
            }
        }
    }

    private void EfObservableDbTracker_SavedChanges(object sender, Sylenix.Observable.EventArguments.SavedChangesEventArgs e)
    {
        // Null collections from the event become empty arrays, so a save that touches no sensor
        // configurations does nothing.
        var oldItems = e.OldItems?.OfType<SimulationSensorConfiguration>().ToArray() ?? [];
        var modifiedItems = e.ModifiedItems?.Select(m => m.Entity).OfType<SimulationSensorConfiguration>().ToArray() ?? [];
        var newItems = e.NewItems?.OfType<SimulationSensorConfiguration>().ToArray() ?? [];

        foreach (var obsoleteSensorConfiguration in oldItems)
        {
            // Saves from every simulation set raise this event, so each item is matched against
            // this set's ID.
            if (obsoleteSensorConfiguration.SimulationSetId == this.simulationSet.ID)
            {
                // The sensor configuration has been removed from the simulation configuration -> Stop the simulation for the respective sensor!
                this.StopSensorSimulation(obsoleteSensorConfiguration);
            }
        }

        // Stopping first removes the old entry, so the following start can add a new instance
        // built from the updated configuration.
        foreach (var modifiedSensorConfiguration in modifiedItems)
        {
            if (modifiedSensorConfiguration.SimulationSetId == this.simulationSet.ID)
            {
                // The sensor configuration has been updated -> Restart the simulation for the respective sensor!
                this.StopSensorSimulation(modifiedSensorConfiguration);
                this.StartSensorSimulation(modifiedSensorConfiguration);
            }
        }

        foreach (var newSensorConfiguration in newItems)
        {
            if (newSensorConfiguration.SimulationSetId == this.simulationSet.ID)
            {
                // A new sensor configuration has been added to the simulation configuration -> Start the simulation for the respective sensor!
                this.StartSensorSimulation(newSensorConfiguration);
            }
        }
    }

    private void StartSensorSimulation(SimulationSensorConfiguration configuration)
    {
        // The factory runs before TryAdd. For an ID already present, a new SensorSimulation is
        // built but discarded without being started, and the running one is kept.
        var successful = this.activeSensorSimulations.TryAdd(configuration.ID, this.sensorSimulationFactory.Invoke(configuration));

        if (successful)
        {
            this.activeSensorSimulations[configuration.ID].Start();
        }
    }

    private void StopSensorSimulation(SimulationSensorConfiguration configuration)
    {
        // An ID that is not active is ignored, and a removed simulation is stopped only after it
        // leaves the dictionary.
        var successful = this.activeSensorSimulations.TryRemove(configuration.ID, out SensorSimulation sensorSimulation);

        if (successful)
        {
            sensorSimulation.Stop();
        }
    }

    #endregion
}
