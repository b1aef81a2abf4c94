/*
 * A plain data holder for a simulation set identifier and an optional hash string.
 */
using System;

namespace QualaNor.Modules.Simulation.Controllers;

public class ActiveScenarioSimulationRoute
{
    public Guid ScenarioSimulationSetId { get; set; }
    public string? TimelineEditorHash { get; set; }
}
