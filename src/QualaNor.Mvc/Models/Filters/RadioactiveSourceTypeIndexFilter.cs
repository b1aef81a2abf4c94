/*
 * Binds the asset-type index filter to radioactive source types without adding criteria.
 */
using Sylenix.CS.Attributes;
using QualaNor.Mvc.Models.Filters.Abstractions;
using QualaNor.SensorTypes.RadioactiveSource;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class RadioactiveSourceTypeIndexFilter : AssetTypeIndexFilter<RadioactiveSourceType>
    {
    }
}
