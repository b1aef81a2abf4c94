
namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// Response to a get supported features request
    /// </summary>
    /// <remarks>
    /// Provides the hardware supported features of the device
    /// </remarks>
    public class GetSupportedFeaturesResponse
    {
        /// <summary>
        /// The supported features of the device
        /// </summary>
        /// <remarks>
        /// This value is a bitmask of the supported feature values defined in the DosemeterFeatures flags enum
        /// </remarks>
        public DosemeterFeatures SupportedFeatures { get; set; }
    }
}
