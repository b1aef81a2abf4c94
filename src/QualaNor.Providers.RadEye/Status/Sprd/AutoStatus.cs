/*
 * Bit masks for the SPRD auto-status word, with separate gamma and neutron alarms and no battery
 * bit.
 */
using System;

namespace QualaNor.Providers.RadEye.Status.Sprd
{
    [Flags]
    internal enum AutoStatus
    {
        Overload = 0x02,
        GammaRateAlarm = 0x04,
        NeutronRateAlarm = 0x08,
        GammaDoseAlarm = 0x10,
        /// <summary>
        /// Here 0x20 is a neutron alarm, not low battery as in the G10 and PRD words.
        /// </summary>
        FastNeutronAlarm = 0x20,
        NbrAlarm = 0x40,
        SafetyAlarm = 0x80,
    }
}
