/*
 * Translates between a RadEye PX auto-status word and the alarm flags of a RadEyeMeasurement.
 * Update decodes three bits (overload, rate, low battery) into the measurement, and
 * AutoStatusFromMeasurement rebuilds a word from the same three flags, so for those bits the two
 * are inverses. Full status is not handled: SupportsFullStatus reports false and both full-status
 * methods throw NotSupportedException.
 */
using QualaNor.Providers.RadEye.Framing;
using QualaNor.Providers.RadEye.Status.Prd;
using QualaNor.SensorTypes.RadEye;
using System;

namespace QualaNor.Providers.RadEye.Status.Px
{
    public class StatusConverter : IStatusConverter
    {
        public bool SupportsFullStatus
        {
            get { return false; }
        }

        public bool SupportsAutoStatus
        {
            get { return true; }
        }

        public void Update(RadEyeMeasurement measurement, ushort autoStatus)
        {
            // Bits outside the three tested flags are ignored, and every other alarm field of the
            // measurement keeps its previous value.
            var status = (AutoStatus)autoStatus;

            measurement.OverloadAlarm = status.HasFlag(AutoStatus.Overload);
            measurement.RateAlarm = status.HasFlag(AutoStatus.CountRateOrDoseRateOrLevelAlarm);
            measurement.BatteryLowAlarm = status.HasFlag(AutoStatus.BatteryVoltageLow);
        }

        public void Update(RadEyeMeasurement measurement, uint fullStatus)
        {
            throw new NotSupportedException("RadEye PX provider does not support full status at this time.");
        }

        public ushort AutoStatusFromMeasurement(RadEyeMeasurement measurement)
        {
            if (measurement == null)
                throw new ArgumentNullException(nameof(measurement), "An autostatus cannot be created from a null measurement.");

            // Each true alarm contributes its bit and each false one contributes zero; OR on
            // ushort operands yields an int, hence the cast back to ushort on return.
            var status =
                (measurement.OverloadAlarm ? (ushort)AutoStatus.Overload : (ushort)0) |
                (measurement.RateAlarm ? (ushort)AutoStatus.CountRateOrDoseRateOrLevelAlarm : (ushort)0) |
                (measurement.BatteryLowAlarm ? (ushort)AutoStatus.BatteryVoltageLow : (ushort)0);

            return (ushort)status;
        }

        public uint FullStatusFromMeasurement(RadEyeMeasurement measurement)
        {
            throw new NotSupportedException("RadEye PX provider does not support full status at this time.");
        }
    }
}
