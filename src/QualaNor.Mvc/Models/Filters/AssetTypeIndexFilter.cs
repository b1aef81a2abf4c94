/*
 * Gives the generic asset type index filter a concrete class closed over AssetType.
 */
using Sylenix.CS.Attributes;
using QualaNor.Mvc.Models.Filters.Abstractions;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Models.Filters;

[JSViewModel]
public class AssetTypeIndexFilter : AssetTypeIndexFilter<AssetType>
{
}
