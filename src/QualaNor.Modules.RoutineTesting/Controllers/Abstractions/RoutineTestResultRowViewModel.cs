using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;

namespace QualaNor.Modules.RoutineTesting.Controllers.Abstractions;

/// <summary>
/// One list row holding a result with its definition, asset, probe (calibrations only) and user.
/// </summary>
[JSViewModel]
public class RoutineTestResultRowViewModel
{
    public RoutineTestResult RoutineTestResult { get; set; }
    public RoutineTestDefinition RoutineTestDefinition { get; set; }
    public Asset Asset { get; set; }
    public Asset Probe { get; set; }
    public User User { get; set; }
}
