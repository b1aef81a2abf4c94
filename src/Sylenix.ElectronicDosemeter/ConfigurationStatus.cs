using System;

namespace Sylenix.ElectronicDosemeter
{
    /// <summary>
    /// Flags enumeration representing the configuration status of the electronic dosimeter.
    /// </summary>
    /// <remarks>
    /// The configuration status of the device is a bitmask of the configuration status values defined in the enum.
    /// </remarks>
    [Flags]
    public enum ConfigurationStatus
    {
        /// <summary>
        /// Zero means no flag is set; test flags with a bitwise AND rather than equality, since
        /// several bits can be set at once.
        /// </summary>
        None = 0,

        IsPowerOn = 0x0001,

        IsChirpEnabled = 0x0002,

        IsTelemetryEnabled = 0x0004,

        IsAlternativeProtocolMode = 0x0008,

        IsIssued = 0x0010,

        // Other names the device libraries use for the flags above.
        PoweredOn = IsPowerOn,
        NeedsPowerOff = IsPowerOn,
        ChirpEnabled = IsChirpEnabled,
        TelemetryEnabled = IsTelemetryEnabled,
        AlternativeProtocolEnabled = IsAlternativeProtocolMode,
        Issued = IsIssued,
        Assigned = IsIssued,
    }
}
