/*
 * Bit flags packed into a 16-bit alarm configuration word; several options combine by bitwise OR.
 */
using System;

namespace Sylenix.ElectronicDosemeter.Dmc.Responses.ResponseData
{
    [Flags]
    internal enum AlarmConfig : ushort
    {
        None = 0x00,
        EnableRuntimeAlarm = 0x00000004,
        EnableWarningAlarms = 0x00000008,
        AccumulateDoseOnResume = 0x00000020,
    }
}
