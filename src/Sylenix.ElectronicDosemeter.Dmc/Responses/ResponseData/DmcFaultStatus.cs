/*
 * Bit flags for a 32-bit fault status word, so one status value can report several faults at once
 * by combining any of these bits.
 */
using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData
{
    [Flags]
    internal enum DmcFaultStatus : uint
    {
        /// <summary>
        /// Zero means no fault bit is set; test it by equality, since HasFlag(None) is true for
        /// every value.
        /// </summary>
        None = 0x00000000,
        IntegrityFault1 = 0x00000001,
        RamMemoryFault = 0x00000002,
        EpromMemoryFault = 0x00000004,
        IntegrityFault2Parameters = 0x00000008,
        Restart = 0x00000020,
        IntegrityFault3 = 0x00000040,
        IntegrityFault2Detector = 0x00000080,
        HistogramFault = 0x00000200,
        LowBattery = 0x00000400,
        BuzzerFrequencyFault = 0x00004000,
        InternalDetectorPulseError = 0x00008000,
        HistogramOverrun = 0x00020000,
        BatteryLost = 0x00080000,
        InternalDetectorFault = 0x00200000,
        BuzzerPowerFault = 0x01000000,
    }
}
