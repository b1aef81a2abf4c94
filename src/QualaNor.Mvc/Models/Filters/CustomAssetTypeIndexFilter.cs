/*
 * Asset-type listing criteria for custom asset types; every criterion comes from the generic
 * asset-type filter.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Mvc.Models.Filters.Abstractions;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class CustomAssetTypeIndexFilter : AssetTypeIndexFilter<CustomAssetType>
    {

    }
}
