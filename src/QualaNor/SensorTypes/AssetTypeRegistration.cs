/*
 * Base for classes that expose a set of asset types.
 */
namespace QualaNor.SensorTypes
{
    public abstract class AssetTypeRegistration
    {
        public abstract AssetType[] AssetTypes { get; }
    }
}
