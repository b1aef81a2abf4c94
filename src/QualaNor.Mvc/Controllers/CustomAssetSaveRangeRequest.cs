/*
 * Binds the generic asset range save request to CustomAsset, adding no members.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Mvc.Controllers.Abstractions;

namespace QualaNor.Mvc.Controllers;

[JSViewModel]
public class CustomAssetSaveRangeRequest : AssetSaveRangeRequest<CustomAsset>
{
}
