/*
 * Fault flags, one bit each from 0x1 to 0x800; BaseEpdResult stores the combined word as an int
 * and casts it to this type on read.
 */
using System;

namespace QualaNor.SensorTypes.Epd.Enums
{
    [Flags]
    public enum ErrorStatus : uint
    {
        NotInitialized = 0x00000001U,
        BadThreshold = 0x00000002U,
        BadSensitivities = 0x00000004U,
        DetectorTestFail = 0x00000008U,
        NotCalibrated = 0x00000010U,
        EepromFailure = 0x00000020U,
        ErrorLogged = 0x00000040U,
        EpdFaulty = 0x00000080U,
        TimeInvalid = 0x00000100U,
        EarlyCommsTermination = 0x00000200U,
        SounderFailure = 0x00000400U,
        ResetWhileIssued = 0x00000800U
    }
}
