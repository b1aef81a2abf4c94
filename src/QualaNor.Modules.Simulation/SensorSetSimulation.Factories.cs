/*
 * Delegate types that build a set-level simulation from a SimulationSet and a per-sensor
 * simulation from one sensor configuration.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Simulation;

namespace QualaNor.Modules.Simulation;

public delegate SensorSetSimulation SensorSetSimulationFactory(SimulationSet simulationSet);
public delegate SensorSimulation SensorSimulationFactory(SimulationSensorConfiguration sensorConfiguration);
