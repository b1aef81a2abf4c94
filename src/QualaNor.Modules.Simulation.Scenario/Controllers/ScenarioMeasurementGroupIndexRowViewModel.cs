/*
 * Wraps one ScenarioMeasurementGroup entity as a row model and carries the JSViewModel attribute.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.Simulation.Scenario.Controllers;

[JSViewModel]
public class ScenarioMeasurementGroupIndexRowViewModel
{
	public ScenarioMeasurementGroup ScenarioMeasurementGroup { get; set; }
}
