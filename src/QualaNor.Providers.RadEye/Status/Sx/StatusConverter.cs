/*
 * Converts the SX device's auto-status and full-status words to and from a RadEyeMeasurement's
 * alarm flags. One device bit stands for activity, dose-rate and dose alarms together, so decoding
 * copies it into all three measurement flags and encoding sets it when any of the three is true.
 * Both status kinds are supported, and each Update assigns only the fields its word carries.
 */
using QualaNor.Providers.RadEye.Framing;
using QualaNor.SensorTypes.RadEye;
using System;

namespace QualaNor.Providers.RadEye.Status.Sx
{
    public class StatusConverter : IStatusConverter
    {
        public bool SupportsFullStatus
        {
            get { return true; }
        }

        public bool SupportsAutoStatus
        {
            get { return true; }
        }

        public void Update(RadEyeMeasurement measurement, ushort autoStatus)
        {
            var status = (AutoStatus)autoStatus;

            measurement.OverloadAlarm = status.HasFlag(AutoStatus.Overload);
            // The chained assignment gives all three flags the same value, so after this call they
            // are always equal; a word with that bit set makes DoseAlarm, RateAlarm and
            // ActivityAlarm all true.
            measurement.DoseAlarm = measurement.RateAlarm = measurement.ActivityAlarm = status.HasFlag(AutoStatus.ActitivityOrDoseRateOrDoseAlarm);
            measurement.BatteryLowAlarm = status.HasFlag(AutoStatus.BatteryVoltageLow);
        }

        public void Update(RadEyeMeasurement measurement, uint fullStatus)
        {
            // Assigns nine fields: the hardware error flags, low battery and the four threshold
            // alarms. Overload, dose, rate and activity alarms keep whatever the auto-status
            // Update set, while BatteryLowAlarm is written by both overloads, so the later call
            // wins.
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
        }

        public ushort AutoStatusFromMeasurement(RadEyeMeasurement measurement)
        {
            if (measurement == null)
                throw new ArgumentNullException(nameof(measurement), "An auto status cannot be created from a null measurement.");

            // The three alarm tests OR in the same bit, so the word is identical whether one, two
            // or all three are true; the int result of the ushort ORs is cast back on return.
            var status =
                (measurement.OverloadAlarm ? (ushort)AutoStatus.Overload : (ushort)0) |
                (measurement.ActivityAlarm ? (ushort)AutoStatus.ActitivityOrDoseRateOrDoseAlarm :  (ushort)0) |
                (measurement.RateAlarm ? (ushort)AutoStatus.ActitivityOrDoseRateOrDoseAlarm : (ushort)0) |
                (measurement.DoseAlarm ? (ushort)AutoStatus.ActitivityOrDoseRateOrDoseAlarm : (ushort)0) |
                (measurement.BatteryLowAlarm ? (ushort)AutoStatus.BatteryVoltageLow : (ushort)0);

            return (ushort)status;
        }

        /// <summary>
        /// Dose threshold 1 and 2 alarms are written here and read back by Update.
        /// </summary>
        public uint FullStatusFromMeasurement(RadEyeMeasurement measurement)
        {
            if (measurement == null)
                throw new ArgumentNullException(nameof(measurement), "A full status cannot be created from a null measurement.");

            // As in the auto-status encoder, activity, rate and dose alarms share one bit; every
            // other flag maps to a bit of its own, so a measurement with no alarms gives 0.
            var status =
                (measurement.HvErrorAlarm ? (uint)FullStatus.HvError : 0) |
                (measurement.DetectorErrorAlarm ? (uint)FullStatus.DetectorError : 0) |
                (measurement.BatteryLowAlarm ? (uint)FullStatus.LowBatteryVoltage : 0) |
                (measurement.WatchdogErrorAlarm ? (uint)FullStatus.WatchdogError : 0) |
                (measurement.EepromErrorAlarm ? (uint)FullStatus.EepromChecksumError : 0) |
                (measurement.ActivityAlarm ? (uint)FullStatus.ActitivityOrDoseRateOrDoseAlarm : 0) |
                (measurement.RateAlarm ? (uint)FullStatus.ActitivityOrDoseRateOrDoseAlarm : 0) |
                (measurement.DoseAlarm ? (uint)FullStatus.ActitivityOrDoseRateOrDoseAlarm : 0) |
                (measurement.DoseRateThreshold1Alarm ? (uint)FullStatus.DoseRateThresholdAlarm1 : 0) |
                (measurement.DoseRateThreshold2Alarm ? (uint)FullStatus.DoseRateThresholdAlarm2 : 0) |
                (measurement.DoseThreshold1Alarm ? (uint)FullStatus.DoseThresholdAlarm1 : 0) |
                (measurement.DoseThreshold2Alarm ? (uint)FullStatus.DoseThresholdAlarm2 : 0);

            return status;
        }
    }
}
