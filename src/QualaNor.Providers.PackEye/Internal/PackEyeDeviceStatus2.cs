/*
 * Bit masks for two 16-bit status words in a PackEye measurement record; the provider tests single
 * bits with HasFlag to set alarm fields on each measurement.
 */
using System;

namespace QualaNor.Providers.PackEye.Internal
{
    [Flags]
    public enum PackEyeDeviceStatus2 : ushort
    {
        ArtificialLowNbrCs = 1,
        ArtificialHighNbrCo = 2,
        AnomalousRadiation = 4,
        BackgroundLearningActive = 8,
        ArtificialLowNbr1a = 32,
        ArtificialLowNbr1b = 64,
        GammaAlarm = 16384,
        NeutronAlarm = 32768
    }

    /// <summary>
    /// Not marked Flags, yet each value is a single bit and HasFlag still works; NaturalBackground
    /// here cancels the gamma alarm bit of the other word.
    /// </summary>
    public enum PackEyeDeviceStatus4 : ushort
    {
        NaturalBackground = 1,
        IncreasedAlarmSensitivitySigma = 2,
        IncreasedAlarmSensitivityNbr = 4,
        GammPulse200kevWindow = 8,
        GammPulse400kevWindow = 16,
        Overload = 32,
        GammaDoseRateAlarm = 64,
        GammaPulseRateAlarm = 128,
        NeutronPulseRateAlarm = 256,
        Nbr1aAlarm = 512,
        Nbr1bAlarm = 1024,
        NbrCsAlarm = 2048,
        NbrCoAlarm = 4096,
    }
}
