/*
 * Asset listing criteria for custom assets; every criterion comes from the generic asset filter.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Mvc.Models.Filters.Abstractions;

namespace QualaNor.Mvc.Models.Filters
{
    [JSViewModel]
    public class CustomAssetIndexFilter : AssetIndexFilter<CustomAsset>
    {

    }
}
