using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;

namespace QualaNor.Modules.Map.Controllers;

/// <summary>
/// One row of the colour band configuration list.
/// </summary>
[JSViewModel]
public class ColorBandConfigurationIndexRowViewModel
{
    public ColorBandConfiguration ColorBandConfiguration { get; set; }
}
