/*
 * Binds the asset-type index filter to sensor types without adding criteria.
 */
using Sylenix.CS.Attributes;
using QualaNor.Mvc.Models.Filters.Abstractions;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class SensorTypeIndexFilter : AssetTypeIndexFilter<SensorType>
    {
    }
}
