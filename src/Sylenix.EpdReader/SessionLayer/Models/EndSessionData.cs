/*
 * Payload with two 16-bit fields, alarm configuration first and duration second.
 */
using System;
using BinarySerialization;
using Sylenix.EpdReader.CommandLayer;

namespace Sylenix.EpdReader.SessionLayer.Models
{
    public class EndSessionData : SessionData
    {
        [FieldOrder(0)]
        public UInt16 AlarmConfig { get; set; }
        
        [FieldOrder(1)]
        public UInt16 Duration { get; set; }

        internal static SessionData FromAlarmConfig(AlarmConfigOptions alarmConfig, AlarmPattern alarmPattern, ushort duration)
        {
            // Pattern fills the low bits and configuration starts at bit 4; for example pattern 2
            // with configuration 3 gives 2 | 3 << 4 = 0x32.
            var data = new EndSessionData()
            {
                Duration = duration,
                AlarmConfig = (ushort)(((byte)alarmPattern << 0) | ((ushort)alarmConfig << 4))
            };
            return data;
        }
    }
}
