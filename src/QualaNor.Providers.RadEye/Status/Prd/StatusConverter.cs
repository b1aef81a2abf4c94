/*
 * Translates PRD status words to and from RadEyeMeasurement alarm flags, as the G10 converter
 * does, but with separate rate, dose, safety and energy bits. The ushort Update decodes the
 * auto-status word and the uint Update the full-status word. Each overwrites only the alarms it
 * maps, and both write BatteryLowAlarm, so call order decides it. RateAlarm, DoseAlarm and
 * NbrAlarm are read only from the auto-status word, yet FullStatusFromMeasurement still encodes
 * RateAlarm and DoseAlarm.
 */
using QualaNor.SensorTypes.RadEye;

namespace QualaNor.Providers.RadEye.Status.Prd
{
    public class StatusConverter : IStatusConverter
    {
        public bool SupportsFullStatus => true;

        public bool SupportsAutoStatus => true;

        /// <summary>
        /// Example: 0x0018 sets DoseAlarm and NbrAlarm and clears OverloadAlarm, RateAlarm and
        /// BatteryLowAlarm.
        /// </summary>
        public void Update(RadEyeMeasurement measurement, ushort autoStatus)
        {
            var status = (AutoStatus)autoStatus;

            measurement.OverloadAlarm = status.HasFlag(AutoStatus.Overload);
            measurement.RateAlarm = status.HasFlag(AutoStatus.CountRateOrDoseRateOrLevelAlarm);
            measurement.DoseAlarm = status.HasFlag(AutoStatus.DoseAlarm);
            measurement.NbrAlarm = status.HasFlag(AutoStatus.NbrAlarm);
            measurement.BatteryLowAlarm = status.HasFlag(AutoStatus.BatteryVoltageLow);
        }

        /// <summary>
        /// Bits 0x010000 and 0x020000 are not read here, so RateAlarm and DoseAlarm keep their
        /// auto-status values even though FullStatusFromMeasurement sets those bits.
        /// </summary>
        public void Update(RadEyeMeasurement measurement, uint fullStatus)
        {
            var status = (FullStatus)fullStatus;

            measurement.HvErrorAlarm = status.HasFlag(FullStatus.HvError);
            measurement.DetectorErrorAlarm = status.HasFlag(FullStatus.DetectorError);
            measurement.BatteryLowAlarm = status.HasFlag(FullStatus.LowBatteryVoltage);
            measurement.WatchdogErrorAlarm = status.HasFlag(FullStatus.WatchdogError);
            measurement.EepromErrorAlarm = status.HasFlag(FullStatus.EepromChecksumError);
            measurement.SafetyAlarm = status.HasFlag(FullStatus.SafetyAlarm);
            measurement.DoseRateThreshold1Alarm = status.HasFlag(FullStatus.DoseRateThresholdAlarm1);
            measurement.DoseRateThreshold2Alarm = status.HasFlag(FullStatus.DoseRateThresholdAlarm2);
            measurement.DoseThreshold1Alarm = status.HasFlag(FullStatus.DoseThresholdAlarm1);
            measurement.DoseThreshold2Alarm = status.HasFlag(FullStatus.DoseThresholdAlarm2);
            measurement.LowEnergyAlarm = status.HasFlag(FullStatus.LowEnergyAlarm);
            measurement.HighEnergyAlarm = status.HasFlag(FullStatus.HighEnergyAlarm);
        }

        public ushort AutoStatusFromMeasurement(RadEyeMeasurement measurement)
        {
            if (measurement == null)
            {
                throw new System.ArgumentNullException(nameof(measurement), "An autostatus cannot be created from a null measurement.");
            }

            // Example: RateAlarm and DoseAlarm true gives 0x04 | 0x08 = 0x000C.
            return (ushort)(
                (measurement.OverloadAlarm ? (int)AutoStatus.Overload : 0) |
                (measurement.RateAlarm ? (int)AutoStatus.CountRateOrDoseRateOrLevelAlarm : 0) |
                (measurement.DoseAlarm ? (int)AutoStatus.DoseAlarm : 0) |
                (measurement.NbrAlarm ? (int)AutoStatus.NbrAlarm : 0) |
                (measurement.BatteryLowAlarm ? (int)AutoStatus.BatteryVoltageLow : 0));
        }

        public uint FullStatusFromMeasurement(RadEyeMeasurement measurement)
        {
            if (measurement == null)
            {
                throw new System.ArgumentNullException(nameof(measurement), "An autostatus cannot be created from a null measurement.");
            }

            // Masks are OR-ed as int and then cast; the highest is bit 25, so the sign bit is
            // never set. Example: SafetyAlarm and HighEnergyAlarm give 0x040000 | 0x2000000 =
            // 0x2040000.
            return (uint)(
                (measurement.HvErrorAlarm ? (int)FullStatus.HvError : 0) |
                (measurement.DetectorErrorAlarm ? (int)FullStatus.DetectorError : 0) |
                (measurement.BatteryLowAlarm ? (int)FullStatus.LowBatteryVoltage : 0) |
                (measurement.WatchdogErrorAlarm ? (int)FullStatus.WatchdogError : 0) |
                (measurement.EepromErrorAlarm ? (int)FullStatus.EepromChecksumError : 0) |
                (measurement.RateAlarm ? (int)FullStatus.RateAlarm : 0) |
                (measurement.DoseAlarm ? (int)FullStatus.DoseAlarm : 0) |
                (measurement.SafetyAlarm ? (int)FullStatus.SafetyAlarm : 0) |
                (measurement.DoseRateThreshold1Alarm ? (int)FullStatus.DoseRateThresholdAlarm1 : 0) | 
                (measurement.DoseRateThreshold2Alarm ? (int)FullStatus.DoseRateThresholdAlarm2 : 0) |
                (measurement.DoseThreshold1Alarm ? (int)FullStatus.DoseThresholdAlarm1 : 0) |
                (measurement.DoseThreshold2Alarm ? (int)FullStatus.DoseThresholdAlarm2 : 0) |
                (measurement.LowEnergyAlarm ? (int)FullStatus.LowEnergyAlarm : 0) | 
                (measurement.HighEnergyAlarm ? (int)FullStatus.HighEnergyAlarm : 0));
        }
    }
}
