namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// Response to a get configuration status request
    /// </summary>
    /// <remarks>
    /// Returns the configuration status of the device
    /// </remarks>
    public class GetConfigurationStatusResponse
    {
        /// <summary>
        /// The configuration status of the device
        /// </summary>
        /// <remarks>
        /// This value is a bitmask of the configuration status values defined in the ConfigurationStatus flags enum
        /// </remarks>
        public ConfigurationStatus Status { get; set; }
    }
}
