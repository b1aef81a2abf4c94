/*
 * Binds the generic asset batch save request to CustomAsset, adding no members.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Mvc.Controllers.Abstractions;

namespace QualaNor.Mvc.Controllers;

[JSViewModel]
public class CustomAssetSaveBatchRequest : AssetSaveBatchRequest<CustomAsset>
{
}
