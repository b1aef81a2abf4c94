using Sylenix.CS.Universal.Concurrency;

using QualaNor.Core.Database;
using QualaNor.Core.DbModels;

using System;


namespace QualaNor.Modules.Simulation;

/// <summary>
/// Controls simulations and keeps track of them.
/// </summary>
public class SimulationRunner
{
    #region Fields

    private readonly SensorSetSimulationFactory sensorSetSimulationFactory;
    /// <summary>
    /// The separate lock below makes stop-all plus add one atomic step, which the dictionary alone
    /// would not.
    /// </summary>
    private readonly ThreadSafeDictionary<Guid, SensorSetSimulation> activeSimulations = [];
    private readonly object activeSimulationsLock = new();
    #endregion Fields

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="SimulationRunner"/> class.
    /// </summary>
    /// <param name="simulationSetTaskFactory">
    /// The task factory to use when creating tasks
    /// </param>
    public SimulationRunner(SensorSetSimulationFactory simulationSetTaskFactory)
    {
        sensorSetSimulationFactory = simulationSetTaskFactory;
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Starts the provided <paramref name="simulationSet"/>.
    /// </summary>
    /// <param name="simulationSet">
    /// A simulation set containing sensor configurations.
    /// </param>
    public void StartSimulation(SimulationSet simulationSet)
    {
        // The lock is re-entrant for the same thread, so the nested StopSimulation calls do not
        // block here.
        lock (activeSimulationsLock)
        {
            // Stop old simulations
            foreach (Guid id in activeSimulations.Keys)
            {
                StopSimulation(id);
            }

            SensorSetSimulation task = sensorSetSimulationFactory(simulationSet);

            // Start runs only when the add succeeds, so a set can never be started twice under the
            // same key.
            if (activeSimulations.TryAdd(simulationSet.ID, task))
            {
                task.Start();
            }
        }
    }


    /// <summary>
    /// Stops the simulation task for the <paramref name="simulationSetId"/> provided.
    /// </summary>
    /// <param name="simulationSetId">
    /// An ID of a simulation set to stop.
    /// </param>
    public void StopSimulation(Guid simulationSetId)
    {
        lock (activeSimulationsLock)
        {
            if (activeSimulations.TryRemove(simulationSetId, out SensorSetSimulation task))
            {
                task.Cancel();
            }
        }
    }

    #endregion Methods
}
