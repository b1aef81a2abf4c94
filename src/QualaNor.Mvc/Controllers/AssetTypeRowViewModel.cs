/*
 * Closes the generic AssetTypeRowViewModel over AssetType and marks it with JSViewModel.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes;
using QualaNor.Mvc.Controllers.Abstractions;

namespace QualaNor.Mvc.Controllers
{
    [JSViewModel]
    public class AssetTypeRowViewModel : AssetTypeRowViewModel<AssetType>
    {
    }
}
