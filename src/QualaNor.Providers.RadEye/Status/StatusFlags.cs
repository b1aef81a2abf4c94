using System;

namespace QualaNor.Providers.RadEye.Status
{
    /// <summary>
    /// Selects which components a status frame carries. Each set bit adds its documented byte count
    /// to the frame, so the sizes follow from the bits chosen. Example: AUTOSTATUS | FULLSTATUS |
    /// DOSERATE is 0x07 and adds 2 + 4 + 4 = 10 bytes. Bits 0x2000 and 0x4000 are not assigned.
    /// Several entries are limited to particular models, as their summaries state.
    /// </summary>
    [Flags]
    public enum StatusFlags
    {
        /// <summary>
        /// Pack and parse RE_T_autostat, 2 bytes. (Detector to host). Contains the alarm and overload status
        /// </summary>
        RE_STATUS_FLAGS_AUTOSTATUS = 0x00000001,

        /// <summary>
        /// Pack and parse RE_T_fullstat, 4 bytes. (Detector to host). Contains the full system status of the LowDose detectors
        /// </summary>
        RE_STATUS_FLAGS_FULLSTATUS = 0x00000002,

        /// <summary>
        /// Pack and parse Doserate component, 4 bytes. (Detector to host)
        /// </summary>
        RE_STATUS_FLAGS_DOSERATE = 0x00000004,

        /// <summary>
        /// Pack and parse Dose component, 4 bytes. (Detector to host)
        /// </summary>
        RE_STATUS_FLAGS_DOSE = 0x00000008,

        /// <summary>
        /// Pack and parse temp and voltage component. ( Temp - 1 byte representing 2's compliment value, Voltage - 2 bytes. (Detector to host)
        /// </summary>
        RE_STATUS_FLAGS_TEMPVOLT = 0x00000010,

        /// <summary>
        /// Pack and parse RRe_type component, 8 bytes + Bootloader state (1 byte)
        /// </summary>
        RE_STATUS_FLAGS_TYPE = 0x00000020,

        /// <summary>
        /// Pack and parse Countrate component, 4 bytes. (Detector to host)
        /// </summary>
        RE_STATUS_FLAGS_COUNTRATE = 0x00000040,

        /// <summary>
        /// PGR410 specific - pack and parse the RE_T_val_units enum (Detector to host), 5 bytes.
        /// </summary>
        RE_STATUS_FLAGS_VALUNITS = 0x00000080,

        /// <summary>
        /// PGR410 specific - pack and parse a 32 bit value as defined by val_units (Detector to host), 4 bytes.
        /// </summary>
        RE_STATUS_FLAGS_VAL1 = 0x00000100,

        /// <summary>
        /// PGR410 specific - pack and parse a 32 bit value as defined by val_units (Detector to host), 4 bytes.
        /// </summary>
        RE_STATUS_FLAGS_VAL2 = 0x00000200,

        /// <summary>
        /// PGR410 specific - pack and parse a 32 bit value as defined by val_units (Detector to host), 4 bytes.
        /// </summary>
        RE_STATUS_FLAGS_VAL3 = 0x00000400,

        /// <summary>
        /// PGR410 specific - pack and parse a 32 bit combined status value (HV error, Energ low etc.) when val_units is combined  (Detector to host), 4 bytes.
        /// </summary>
        RE_STATUS_FLAGS_COMBINED_STATUS = 0x00000800,

        /// <summary>
        /// RadEye GN specific - pack and parse autostatus acquisition percent value (Detector to host), 1 byte.
        /// </summary>
        RE_STATUS_FLAGS_AQUISITION_PERCENT = 0x00001000,

        /// <summary>
        /// RadEye GN specific - pack and parse poweron seconds value (Detector to host), 4 bytes.
        /// </summary>
        RE_STATUS_FLAGS_POWER_ON = 0x00008000
    }
}
