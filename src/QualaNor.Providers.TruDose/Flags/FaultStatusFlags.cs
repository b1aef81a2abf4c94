/*
 * Two-byte bit mask of device fault conditions held in the status frame's error field; eleven
 * bits, 0x1 to 0x400, are named, and any combination may be set at once.
 */
using System;

namespace QualaNor.Providers.TruDose.Flags
{
    [Flags]
    public enum FaultStatusFlags : ushort
    {
        NotInitialized = 1,
        BadThreshold = 2,
        BadSensitivies = 4,
        DetectorTestFailed = 8,
        NotCalibrated = 0x10,
        EepromFailure = 0x20,
        ErrorLogged = 0x40,
        EpdFaulty = 0x80,
        TimeInvalid = 0x100,
        /// <summary>
        /// Last communication ended during normal device interaction
        /// </summary>
        EarlyCommsEnd = 0x200,
        SounderFail = 0x400
    }
}
