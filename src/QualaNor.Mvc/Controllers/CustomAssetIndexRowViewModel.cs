/*
 * Binds the generic asset index row view model to CustomAsset, adding no members.
 */
using Sylenix.CS.Attributes;
using QualaNor.Core.DbModels;
using QualaNor.Mvc.Controllers.Abstractions;

namespace QualaNor.Mvc.Controllers;

[JSViewModel]
public class CustomAssetIndexRowViewModel : AssetIndexRowViewModel<CustomAsset>
{
}
