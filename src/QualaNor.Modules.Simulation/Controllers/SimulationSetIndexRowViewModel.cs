/*
 * Pairs a simulation set with a sequence of its runs for one index row, marked with JSViewModel.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using System.Collections.Generic;

namespace QualaNor.Modules.Simulation.Controllers
{
    [JSViewModel]
    public class SimulationSetIndexRowViewModel
    {
        public SimulationSet SimulationSet { get; set; }
        public IEnumerable<SimulationRun> SimulationRuns { get; set; }
    }
}
