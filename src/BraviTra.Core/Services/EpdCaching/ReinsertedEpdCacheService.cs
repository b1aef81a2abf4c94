/*
 * Remembers when each asset type and serial number pair was last recorded, and reports it as
 * recently processed for ten seconds afterwards. Expired entries are pruned only when something is
 * recorded, which keeps the dictionary limited to recent records.
 */
using Sylenix.CS.Universal.Extensions;
using BraviTra.Core.ViewModels.Server.Abstract;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BraviTra.Core.Services.EpdCaching;

public class ReinsertedEpdCacheService : IEpdCacheService
{
    /// <summary>
    /// Keyed by the asset type's ID rather than the object, so separate AssetType instances with
    /// the same ID match.
    /// </summary>
    private readonly Dictionary<(Guid AssetTypeId, string SerialNo), DateTime> recentlyProcessed = new();
    private static readonly TimeSpan COOLDOWN_PERIOD = TimeSpan.FromSeconds(10);

    public bool IsRecentlyProcessed(AssetType assetType, string serialNo)
    {
        if (assetType is null) throw new ArgumentNullException(nameof(assetType));
        if (serialNo is null) throw new ArgumentNullException(nameof(serialNo));

        var key = (assetType.ID, serialNo);
        // Presence alone is not enough, because stale entries remain until the next record; for
        // example, an entry recorded 9 s ago gives true, and one recorded 10 s ago gives false.
        return recentlyProcessed.TryGetValue(key, out var lastProcessed)
        && DateTime.UtcNow - lastProcessed < COOLDOWN_PERIOD;
    }

    public void RecordProcessed(AssetType assetType, string serialNo)
    {
        if (assetType is null) throw new ArgumentNullException(nameof(assetType));
        if (serialNo is null) throw new ArgumentNullException(nameof(serialNo));

        var key = (assetType.ID, serialNo);
        recentlyProcessed.AddOrUpdate(key, DateTime.UtcNow);
        CleanupExpiredEntries();
    }

    private void CleanupExpiredEntries()
    {
        var cutoff = DateTime.UtcNow - COOLDOWN_PERIOD;
        // Keys are gathered into a list first so the dictionary is not modified while it is being
        // enumerated.
        var expiredKeys = recentlyProcessed
            .Where(kvp => kvp.Value < cutoff)
            .Select(kvp => kvp.Key)
            .ToList();

        foreach (var key in expiredKeys)
        {
            recentlyProcessed.Remove(key);
        }
    }
}
