/*
 * A no-op cache: recording does nothing and every lookup answers false.
 */
using BraviTra.Core.ViewModels.Server.Abstract;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;

namespace BraviTra.Core.Services.EpdCaching;

public class EmptyEpdCacheService : IEpdCacheService
{
    public bool IsRecentlyProcessed(AssetType assetType, string serialNo) => false;

    public void RecordProcessed(AssetType assetType, string serialNo) { }
}
