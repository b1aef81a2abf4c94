/*
 * Binds the asset-type row view model to RadioactiveSourceType, as the row type of
 * RadioactiveSourceTypesController's filtered listing.
 */
using Sylenix.CS.Attributes;
using QualaNor.Mvc.Controllers.Abstractions;
using QualaNor.SensorTypes.RadioactiveSource;

namespace QualaNor.Mvc.Controllers
{
    [JSViewModel]
    public class RadioactiveSourceTypeRowViewModel : AssetTypeRowViewModel<RadioactiveSourceType>
    {
    }
}
