using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;


namespace QualaNor.Core.DbModels.Abstract
{
    /// <summary>
    /// Base for endpoints that receive data and may create sensors from it.
    /// </summary>
    [JSViewModel]
    public abstract class InboundEndpoint : Endpoint
    {
        [Display("InboundEndpoint_ProviderName", typeof(LocalizedText))]
        public string ProviderName { get; set; }

        /// <summary>
        /// If specified, only create sensors for data ingested for this type of sensor
        /// </summary>
        [Display("InboundEndpoint_SensorType", typeof(LocalizedText))]
        public string SensorType { get; set; }

        /// <summary>
        /// If specified, the serial number to use when creating sensors (defaults to the PrimaryKey if not sepecified)
        /// </summary>
        [Display("InboundEndpoint_SerialNo", typeof(LocalizedText))]
        public string SerialNo { get; set; }

        /// <summary>
        /// if true, allow sersor to be created automatically
        /// </summary>
        [Display("InboundEndpoint_IsAutoCreateSensorsEnabled", typeof(LocalizedText))]
        public bool IsAutoCreateSensorsEnabled { get; set; }

    }
}
