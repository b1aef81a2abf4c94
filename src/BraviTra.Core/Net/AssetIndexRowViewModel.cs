/*
 * Holds one asset for an index row along with the current user and zone; the non-generic class
 * fixes the asset type to Asset.
 */
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Abstract;

namespace BraviTra.Core.Net;

/// <summary>
/// Index row data for an asset
/// </summary>
public class AssetIndexRowViewModel : AssetIndexRowViewModel<Asset>
{

}

public abstract class AssetIndexRowViewModel<TAsset>
    where TAsset : Asset
{
    public TAsset Asset { get; set; }
    public User CurrentUser { get; set; }
    public Zone CurrentZone { get; set; }
}
