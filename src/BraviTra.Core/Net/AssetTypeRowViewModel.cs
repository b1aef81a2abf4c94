/*
 * Pairs one asset type with its category; the non-generic subclass uses AssetType.
 */
using QualaNor.SensorTypes;

namespace BraviTra.Core.Net;

public class AssetTypeRowViewModel : AssetTypeRowViewModel<AssetType>
{

}

public abstract class AssetTypeRowViewModel<TAssetType>
{
    public TAssetType AssetType { get; set; }
    public AssetTypeCategory Category { get; set; }
}
