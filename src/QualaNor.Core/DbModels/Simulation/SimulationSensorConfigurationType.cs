/*
 * A simulated sensor configuration is either Override (0) or Generate (1).
 */
namespace QualaNor.Core.DbModels.Simulation;

public enum SimulationSensorConfigurationType
{
    Override,

    Generate
};
