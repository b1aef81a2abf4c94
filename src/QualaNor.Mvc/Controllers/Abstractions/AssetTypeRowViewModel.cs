/*
 * Row shape pairing an asset type with its category for paged listings.
 */
using QualaNor.SensorTypes;

namespace QualaNor.Mvc.Controllers.Abstractions;

public abstract class AssetTypeRowViewModel<TAssetType>
{
    public TAssetType AssetType { get; set; }

    public AssetTypeCategory Category { get; set; }
}
