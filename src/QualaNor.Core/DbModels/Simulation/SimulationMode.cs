/*
 * Simulation behaviour choices, Hold 0, Random 1 and Step 2, with no display text.
 */
namespace QualaNor.Core.DbModels.Simulation;

public enum SimulationMode
{
    Hold,
    Random,
    Step,
};
