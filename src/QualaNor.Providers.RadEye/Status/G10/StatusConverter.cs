/*
 * Translates G10 status words to and from RadEyeMeasurement alarm flags. The Update overload is
 * chosen by argument type: a ushort decodes the auto-status word and a uint decodes the
 * full-status word. Each overload overwrites only its own set of alarms. Both write
 * BatteryLowAlarm, so whichever runs later decides it. The FromMeasurement methods rebuild each
 * word by OR-ing one mask for each true alarm, and they never set configuration bits.
 */
using QualaNor.SensorTypes.RadEye;

namespace QualaNor.Providers.RadEye.Status.G10
{
    public class StatusConverter : IStatusConverter
    {
        public bool SupportsFullStatus => true;

        public bool SupportsAutoStatus => true;

        /// <summary>
        /// Each of the three alarms is set or cleared from its bit, and all other bits are dropped.
        /// For example, 0x0024 sets RateAlarm and BatteryLowAlarm and clears OverloadAlarm. A null
        /// measurement throws NullReferenceException at the first assignment.
        /// </summary>
        public void Update(RadEyeMeasurement measurement, ushort autoStatus)
        {
            var status = (AutoStatus)autoStatus;

            measurement.OverloadAlarm = status.HasFlag(AutoStatus.Overload);
            measurement.RateAlarm = status.HasFlag(AutoStatus.CountRateOrDoseRateOrLevelAlarm);
            measurement.BatteryLowAlarm = status.HasFlag(AutoStatus.BatteryVoltageLow);
        }

        /// <summary>
        /// DoseAlarm is read from the combined bit 0x010000. RateAlarm and OverloadAlarm are left
        /// as the auto-status decode set them.
        /// </summary>
        public void Update(RadEyeMeasurement measurement, uint fullStatus)
        {
            var status = (FullStatus)fullStatus;

            measurement.HvErrorAlarm = status.HasFlag(FullStatus.HvError);
            measurement.DetectorErrorAlarm = status.HasFlag(FullStatus.DetectorError);
            measurement.BatteryLowAlarm = status.HasFlag(FullStatus.LowBatteryVoltage);
            measurement.WatchdogErrorAlarm = status.HasFlag(FullStatus.WatchdogError);
            measurement.EepromErrorAlarm = status.HasFlag(FullStatus.EepromChecksumError);
            measurement.DoseRateThreshold1Alarm = status.HasFlag(FullStatus.DoseRateThresholdAlarm1);
            measurement.DoseRateThreshold2Alarm = status.HasFlag(FullStatus.DoseRateThresholdAlarm2);
            measurement.DoseThreshold1Alarm = status.HasFlag(FullStatus.DoseThresholdAlarm1);
            measurement.DoseThreshold2Alarm = status.HasFlag(FullStatus.DoseThresholdAlarm2);
            measurement.DoseAlarm = status.HasFlag(FullStatus.DoseOrRateAlarm);
        }

        public ushort AutoStatusFromMeasurement(RadEyeMeasurement measurement)
        {
            if (measurement == null)
            {
                throw new System.ArgumentNullException(nameof(measurement), "An autostatus cannot be created from a null measurement.");
            }

            // Example: OverloadAlarm and BatteryLowAlarm true, RateAlarm false gives 0x02 | 0x20 =
            // 0x0022.
            return (ushort)(
                (measurement.OverloadAlarm ? (int)AutoStatus.Overload : 0) |
                (measurement.RateAlarm ? (int)AutoStatus.CountRateOrDoseRateOrLevelAlarm : 0) |
                (measurement.BatteryLowAlarm ? (int)AutoStatus.BatteryVoltageLow : 0));
        }

        public uint FullStatusFromMeasurement(RadEyeMeasurement measurement)
        {
            if (measurement == null)
            {
                throw new System.ArgumentNullException(nameof(measurement), "An autostatus cannot be created from a null measurement.");
            }

            // RateAlarm and DoseAlarm share the mask 0x010000, so either one sets that bit, and
            // decoding the word again sets DoseAlarm only. Example: HvErrorAlarm and
            // DoseThreshold1Alarm give 0x000001 | 0x400000 = 0x400001.
            return (uint)(
                (measurement.HvErrorAlarm ? (int)FullStatus.HvError : 0) |
                (measurement.DetectorErrorAlarm ? (int)FullStatus.DetectorError : 0) |
                (measurement.BatteryLowAlarm ? (int)FullStatus.LowBatteryVoltage : 0) |
                (measurement.WatchdogErrorAlarm ? (int)FullStatus.WatchdogError : 0) |
                (measurement.EepromErrorAlarm ? (int)FullStatus.EepromChecksumError : 0) |
                (measurement.DoseAlarm ? (int)FullStatus.DoseOrRateAlarm : 0) |
                (measurement.RateAlarm ? (int)FullStatus.DoseOrRateAlarm : 0) |
                (measurement.DoseRateThreshold1Alarm ? (int)FullStatus.DoseRateThresholdAlarm1 : 0) |
                (measurement.DoseRateThreshold2Alarm ? (int)FullStatus.DoseRateThresholdAlarm2 : 0) |
                (measurement.DoseThreshold1Alarm ? (int)FullStatus.DoseThresholdAlarm1 : 0) |
                (measurement.DoseThreshold2Alarm ? (int)FullStatus.DoseThresholdAlarm2 : 0));
        }
    }
}
