/*
 * Records processed devices by asset type and serial number, and reports whether one was recently
 * processed.
 */
using QualaNor.SensorTypes;

namespace BraviTra.Core.Services.EpdCaching;

public interface IEpdCacheService
{
    bool IsRecentlyProcessed(AssetType assetType, string serialNo);

    void RecordProcessed(AssetType assetType, string serialNo);
}
