using Sylenix.CS.Attributes;
using QualaNor.Client.Shared.Resources;

namespace QualaNor.Client.Shared.Enums
{
    /// <summary>
    /// Values go from no filtering to filtering both on send and on storage.
    /// </summary>
    public enum TelemetryFilterMode
    {
        /// <summary>
        /// The client does not filter telemetry, and will send all collected telemetry.
        /// </summary>
        [Display(nameof(LocalizedText.TelemetryFilterMode_Disabled), typeof(LocalizedText))]
        Disabled,

        /// <summary>
        /// The client filters duplicate telemetry before sending any new telemetry.
        /// </summary>
        [Display(nameof(LocalizedText.TelemetryFilterMode_Enabled), typeof(LocalizedText))]
        Enabled,

        /// <summary>
        /// The client filters duplicate telemetry and will not save duplicate telemetry.
        /// </summary>
        [Display(nameof(LocalizedText.TelemetryFilterMode_StoreFilteredOnly), typeof(LocalizedText))]
        StoreFilteredOnly,

        LogAll,
        PassThroughAll,
        PassThroughWithAssociatedAssets,
        Forward,

        None = Disabled
    }
}
