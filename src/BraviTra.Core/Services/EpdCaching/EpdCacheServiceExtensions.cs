/*
 * Convenience overloads that take the asset type (or sensor type) and serial number from an Asset
 * or a dosemeter connection and forward them to the matching IEpdCacheService method.
 * Null-conditional access means a null argument forwards nulls instead of throwing here.
 */
using Sylenix.ElectronicDosemeter;
using BraviTra.Core.ViewModels.Server.Abstract;

namespace BraviTra.Core.Services.EpdCaching;

public static class EpdCacheServiceExtensions
{
    public static bool IsRecentlyProcessed(this IEpdCacheService epdCacheService, Asset asset)
    {
        // With a null asset, ReinsertedEpdCacheService throws ArgumentNullException, while
        // EmptyEpdCacheService just returns false.
        return epdCacheService.IsRecentlyProcessed(asset?.AssetType, asset?.SerialNo);
    }

    public static void RecordProcessed(this IEpdCacheService epdCacheService, Asset asset)
    {
        epdCacheService.RecordProcessed(asset?.AssetType, asset?.SerialNo);
    }

    public static bool IsRecentlyProcessed(this IEpdCacheService epdCacheService, IDosemeterConnectionInfo connectionInfo)
    {
        return epdCacheService.IsRecentlyProcessed(connectionInfo?.SensorType, connectionInfo?.SerialNo);
    }

    public static void RecordProcessed(this IEpdCacheService epdCacheService, IDosemeterConnectionInfo connectionInfo)
    {
        epdCacheService.RecordProcessed(connectionInfo?.SensorType, connectionInfo?.SerialNo);
    }
}
