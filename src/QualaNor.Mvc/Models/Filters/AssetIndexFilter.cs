using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Mvc.Models.Filters.Abstractions;

namespace QualaNor.Mvc.Models.Filters;

/// <summary>
/// Closes the generic asset filter over Asset, for the list of all assets.
/// </summary>
[JSViewModel]
public class AssetIndexFilter : AssetIndexFilter<Asset>
{
}
