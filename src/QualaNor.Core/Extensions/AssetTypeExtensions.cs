using System.Collections.Generic;
using System.Linq;
using QualaNor.Core.Authentication;
using QualaNor.SensorTypes;

namespace QualaNor.Core.Extensions;

public static partial class AssetTypeExtensions
{
    /// <summary>
    /// Filters the list of AssetTypes to exclude any SensorTypes that are not allowed per the licensing of the server.
    /// Note that this does not perform an exclusion across any SensorType instances/usages; for that behavior, use
    /// <see cref="DBAssetInstanceExtensions.ExcludeUnlicensedSensorInstances"/>.
    /// </summary>
    /// <param name="assetTypes">The list of <see cref="AssetType"/>s which will be filtered based on
    /// inclusion against the <paramref name="license" />.</param>
    /// <param name="license">The license defining the server state, used to derive a list of
    /// available/excluded <see cref="SensorType"/>s."</param>
    public static IEnumerable<TAssetType> ExcludeUnlicensedSensorTypes<TAssetType>(
        this IEnumerable<TAssetType> assetTypes, LicenseInfo license)
        where TAssetType : AssetType
    {
        // Reuses the IQueryable overload so both paths share one filter; over an in-memory list
        // the query runs through LINQ-to-Objects and is re-exposed lazily as an IEnumerable.
        return assetTypes.AsQueryable().ExcludeUnlicensedSensorTypes(license).AsEnumerable();
    }

    /// <summary>
    /// Keeps every asset type that is not a sensor type, and the sensor types that the licence's
    /// LimitToSensorTypes names; a licence without that list limits nothing.
    /// </summary>
    public static IQueryable<TAssetType> ExcludeUnlicensedSensorTypes<TAssetType>(
        this IQueryable<TAssetType> assetTypes, LicenseInfo license)
        where TAssetType : AssetType
    {
        var licensedSensorTypes = license?.LimitToSensorTypes;
        if (licensedSensorTypes == null)
            return assetTypes;
        return assetTypes.Where(m => !(m is SensorType) || licensedSensorTypes.Contains(m.Name));
    }
}
