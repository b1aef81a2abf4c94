/*
 * Binds the generic asset type row view model to CustomAssetType, adding no members.
 */
using Sylenix.CS.Attributes;
using QualaNor.Mvc.Controllers.Abstractions;
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Controllers;

[JSViewModel]
public class CustomAssetTypeRowViewModel : AssetTypeRowViewModel<CustomAssetType>
{
}
