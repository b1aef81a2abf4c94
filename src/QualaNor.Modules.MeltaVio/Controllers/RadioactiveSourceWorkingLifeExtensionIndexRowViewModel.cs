using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;

namespace QualaNor.Modules.MeltaVio.Controllers
{
    /// <summary>
    /// Row shape for the working life extension index, pairing each extension with its source and
    /// routine test definition.
    /// </summary>
    [JSViewModel]
    public class RadioactiveSourceWorkingLifeExtensionIndexRowViewModel
    {
        public RadioactiveSourceWorkingLifeExtension RadioactiveSourceWorkingLifeExtension { get; set; }
        public RadioactiveSource RadioactiveSource { get; set; }
        public RoutineTestDefinition RoutineTestDefinition { get; set; }
        public DateTimeInterval Duration { get; set; }
        public DateTimeInterval Interval { get; set; }
    }

    /// <summary>
    /// The same shape for the overview page of one extension.
    /// </summary>
    [JSViewModel]
    public class RadioactiveSourceWorkingLifeExtensionOverviewViewModel : RadioactiveSourceWorkingLifeExtensionIndexRowViewModel
    {
    }
}
