/*
 * Maps the auto-status and full-status words of the device types the status factory routes here
 * (GN and GN+) to and from a RadEyeMeasurement's alarm flags. Several device bits collapse into
 * one measurement flag (gamma or neutron, high or low energy), so decoding ORs them and encoding
 * sets every bit of the group; a round trip therefore turns any single bit of a group into all of
 * them. Each Update assigns only the flags its own word carries.
 */
using QualaNor.Providers.RadEye.Framing;
using QualaNor.SensorTypes.RadEye;
using System;

namespace QualaNor.Providers.RadEye.Status.Sprd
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
            // A rate alarm on either channel sets RateAlarm; for example a word with only
            // NeutronRateAlarm set still gives RateAlarm true.
            measurement.RateAlarm = status.HasFlag(AutoStatus.GammaRateAlarm) || status.HasFlag(AutoStatus.NeutronRateAlarm);
            measurement.DoseAlarm = status.HasFlag(AutoStatus.GammaDoseAlarm) || status.HasFlag(AutoStatus.FastNeutronAlarm);
            measurement.NbrAlarm = status.HasFlag(AutoStatus.NbrAlarm);
            measurement.SafetyAlarm = status.HasFlag(AutoStatus.SafetyAlarm);
        }

        public void Update(RadEyeMeasurement measurement, uint fullStatus)
        {
            // Assigns nine fields; overload, safety and rate alarms come only from the auto word
            // and keep their earlier values here. NbrAlarm and DoseAlarm are written by both
            // Update overloads, so whichever runs last decides them.
            var status = (FullStatus)fullStatus;

            measurement.HvErrorAlarm = status.HasFlag(FullStatus.HvError);
            measurement.DetectorErrorAlarm = status.HasFlag(FullStatus.DetectorError);
            measurement.BatteryLowAlarm = status.HasFlag(FullStatus.LowBatteryVoltage);
            measurement.WatchdogErrorAlarm = status.HasFlag(FullStatus.WatchdogError);
            measurement.EepromErrorAlarm = status.HasFlag(FullStatus.EepromChecksumError);
            // Gamma and neutron threshold bits of the same level fold into one measurement flag,
            // so the channel that tripped is not kept.
            measurement.DoseRateThreshold1Alarm = status.HasFlag(FullStatus.DoseRateOrCountRateGammaThesholdAlarm1) || status.HasFlag(FullStatus.DoseRateOrCountRateNeutronThesholdAlarm1);
            measurement.DoseRateThreshold2Alarm = status.HasFlag(FullStatus.DoseRateOrCountRateGammaThesholdAlarm2) || status.HasFlag(FullStatus.DoseRateOrCountRateNeutronThesholdAlarm2);
            measurement.NbrAlarm = status.HasFlag(FullStatus.NbrAlarmHighEnergy) || status.HasFlag(FullStatus.NbrAlarmLowEnergy);
            measurement.DoseAlarm = status.HasFlag(FullStatus.GammaDoseAlarm) || status.HasFlag(FullStatus.NeutronDoseAlarm);
        }

        public ushort AutoStatusFromMeasurement(RadEyeMeasurement measurement)
        {
            if (measurement == null)
                throw new ArgumentNullException(nameof(measurement), "An autostatus cannot be created from a null measurement.");

            // RateAlarm and DoseAlarm each set both bits of their pair because the measurement
            // keeps one flag for both channels; for example RateAlarm alone yields GammaRateAlarm
            // | NeutronRateAlarm.
            var result =
                (measurement.OverloadAlarm ? (ushort)AutoStatus.Overload : (ushort)0) |
                (measurement.RateAlarm ? (ushort)(AutoStatus.GammaRateAlarm | AutoStatus.NeutronRateAlarm) : (ushort)0) |
                (measurement.DoseAlarm ? (ushort)(AutoStatus.GammaDoseAlarm | AutoStatus.FastNeutronAlarm) : (ushort)0) |
                (measurement.NbrAlarm ? (ushort)AutoStatus.NbrAlarm : (ushort)0) |
                (measurement.SafetyAlarm ? (ushort)AutoStatus.SafetyAlarm : (ushort)0);

            return (ushort)result;
        }

        public uint FullStatusFromMeasurement(RadEyeMeasurement measurement)
        {
            if (measurement == null)
                throw new ArgumentNullException(nameof(measurement), "An autostatus cannot be created from a null measurement.");

            // Each ternary is already uint (the 0 literal converts), so the OR needs no final
            // cast; every combined flag sets all the gamma, neutron or NBR energy bits it was
            // decoded from, and a measurement with no alarms gives 0.
            var result =
                (measurement.HvErrorAlarm ? (uint)FullStatus.HvError : 0) |
                (measurement.DetectorErrorAlarm ? (uint)FullStatus.DetectorError : 0) |
                (measurement.BatteryLowAlarm ? (uint)FullStatus.LowBatteryVoltage : 0) |
                (measurement.WatchdogErrorAlarm ? (uint)FullStatus.WatchdogError : 0) |
                (measurement.EepromErrorAlarm ? (uint)FullStatus.EepromChecksumError : 0) |
                (measurement.DoseRateThreshold1Alarm ? (uint)FullStatus.DoseRateOrCountRateGammaThesholdAlarm1 : 0) |
                (measurement.DoseRateThreshold1Alarm ? (uint)FullStatus.DoseRateOrCountRateNeutronThesholdAlarm1 : 0) |
                (measurement.DoseRateThreshold2Alarm ? (uint)FullStatus.DoseRateOrCountRateNeutronThesholdAlarm2 : 0) |
                (measurement.DoseRateThreshold2Alarm ? (uint)FullStatus.DoseRateOrCountRateGammaThesholdAlarm2 : 0) |
                (measurement.NbrAlarm ? (uint)(FullStatus.NbrAlarmHighEnergy | FullStatus.NbrAlarmLowEnergy) : 0) |
                (measurement.DoseAlarm ? (uint)FullStatus.GammaDoseAlarm : 0) |
                (measurement.DoseAlarm ? (uint)FullStatus.NeutronDoseAlarm : 0);

            return result;
        }
    }
}
