/*
 * Base class for registrations that supply radioactive source types through the general asset-type
 * list.
 */
namespace QualaNor.SensorTypes.RadioactiveSource
{
    public abstract class RadioactiveSourceTypeRegistration : AssetTypeRegistration
    {
        public abstract RadioactiveSourceType[] SourceTypes { get; }

        /// <summary>
        /// Array covariance returns the same array instance as AssetType[].
        /// </summary>
        public override AssetType[] AssetTypes => SourceTypes;
    }
}
