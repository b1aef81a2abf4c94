/*
 * Interprets EpdStatus flag sets and converts Mk2 status enums into the TruDose OperatingStatus,
 * AlarmStatus and ErrorStatus types, so both device generations can be checked the same way. The
 * AsTruDoseStatus overloads build each result by OR-ing one target flag per matched source
 * condition. A second Mk2 enum feeds bits that live in a different enum on the TruDose side.
 * IsFaulty, IsOutOfCal and FaultMessage then read the TruDose-style flags.
 */
using Sylenix.ElectronicDosemeter;
using Mk2 = Sylenix.EpdReader.CommandLayer.Mk2;
using QualaNor.SensorTypes.Epd.Enums;

namespace Sylenix.EpdReader
{
    public static class StatusExtensions
    {
        public static bool IsIssued(this EpdStatus status)
        { 
            return status.OperatingStatus.HasFlag(OperatingStatus.EpdIssued); 
        }

        /// <summary>
        /// True if any of six error flags is set or the LostInternal alarm is raised.
        /// BadSensitivities and EarlyCommsTermination do not count here.
        /// </summary>
        public static bool IsFaulty(this ErrorStatus faults, AlarmStatus alarms)
        {
            var isFault = faults.HasFlag(ErrorStatus.DetectorTestFail)  
                || faults.HasFlag(ErrorStatus.BadThreshold) 
                || faults.HasFlag(ErrorStatus.NotInitialized)
                || faults.HasFlag(ErrorStatus.EepromFailure)
                || faults.HasFlag(ErrorStatus.TimeInvalid)
                || faults.HasFlag(ErrorStatus.ErrorLogged)
                || alarms.HasFlag(AlarmStatus.LostInternal);

            return isFault;
        }

        /// <summary>
        /// BadSensitivities in the error flags or EmulateExpired in the operating flags marks the
        /// device as out of calibration.
        /// </summary>
        public static bool IsOutOfCal(this ErrorStatus faults, OperatingStatus opStatus)
        {
            var outOfCal = faults.HasFlag(ErrorStatus.BadSensitivities)
                || opStatus.HasFlag(OperatingStatus.EmulateExpired);
            
            return outOfCal;
        }

        /// <summary>
        /// Checks in priority order and returns only the first match. Any of the five hardware or
        /// setup faults gives ElectronicDosimeterFault; otherwise ErrorLogged gives
        /// ElectronicDosimeterOutOfCalibration; otherwise LostInternal gives MemoryLost; otherwise
        /// None. For example, ErrorLogged together with EepromFailure yields
        /// ElectronicDosimeterFault.
        /// </summary>
        public static DosemeterExceptionMessage FaultMessage(this ErrorStatus faults, AlarmStatus alarms)
        {
            DosemeterExceptionMessage result = DosemeterExceptionMessage.None;
            
            if (faults.HasFlag(ErrorStatus.DetectorTestFail)
                || faults.HasFlag(ErrorStatus.BadThreshold)
                || faults.HasFlag(ErrorStatus.EepromFailure)
                || faults.HasFlag(ErrorStatus.TimeInvalid)
                || faults.HasFlag(ErrorStatus.NotInitialized))
            {
                result = DosemeterExceptionMessage.ElectronicDosimeterFault;
            }
            else if (faults.HasFlag(ErrorStatus.ErrorLogged))
            {
                result = DosemeterExceptionMessage.ElectronicDosimeterOutOfCalibration;
            }
            else if (alarms.HasFlag(AlarmStatus.LostInternal))
            {
                result = DosemeterExceptionMessage.MemoryLost;
            }

            return result;
        }

        /// <summary>
        /// Mk2 operating flags without a TruDose counterpart are dropped. RadioCarrier comes from
        /// the other-alarms set and becomes TransmittingRadioFrame.
        /// </summary>
        public static OperatingStatus AsTruDoseStatus(this Mk2.OperatingStatus operatingStatus, Mk2.OtherAlarmsStatus otherAlarms)
        {
            OperatingStatus status =
                (operatingStatus.HasFlag(Mk2.OperatingStatus.DetectorsOn) ? OperatingStatus.EpdOn : 0)
                | (operatingStatus.HasFlag(Mk2.OperatingStatus.EpdIssued) ? OperatingStatus.EpdIssued : 0)
                | (operatingStatus.HasFlag(Mk2.OperatingStatus.Locked) ? OperatingStatus.ProtectedSession : 0)
                | (operatingStatus.HasFlag(Mk2.OperatingStatus.DetTestActive) ? OperatingStatus.DetectorTestRequested : 0)
                | (otherAlarms.HasFlag(Mk2.OtherAlarmsStatus.RadioCarrier) ? OperatingStatus.TransmittingRadioFrame : 0);


            return status;
        }

        /// <summary>
        /// Several Mk2 alarms collapse into one TruDose flag. Hp07Dose or Hp10Dose2 gives
        /// DoseAlarm, Hp10Dose1 or Hp10Rate1 gives RateWarning, Hp10Rate2 or Hp07Rate gives
        /// RateAlarm, and any of the three latched rate alarms gives LatchedRateAlarm.
        /// </summary>
        public static AlarmStatus AsTruDoseStatus(this Mk2.AlarmStatus alarmStatus, Mk2.OtherAlarmsStatus otherAlarms)
        {
            AlarmStatus status =
                (alarmStatus.HasFlag(Mk2.AlarmStatus.Hp07Dose) || alarmStatus.HasFlag(Mk2.AlarmStatus.Hp10Dose2) ? AlarmStatus.DoseAlarm : 0)
                | (alarmStatus.HasFlag(Mk2.AlarmStatus.Hp10Dose1) || alarmStatus.HasFlag(Mk2.AlarmStatus.Hp10Rate1) ? AlarmStatus.RateWarning : 0)
                | (alarmStatus.HasFlag(Mk2.AlarmStatus.Hp10Rate2) || alarmStatus.HasFlag(Mk2.AlarmStatus.Hp07Rate) ? AlarmStatus.RateAlarm : 0)
                | (otherAlarms.HasFlag(Mk2.OtherAlarmsStatus.Hp07RateLatched) || otherAlarms.HasFlag(Mk2.OtherAlarmsStatus.Hp10Rate1Latched) || otherAlarms.HasFlag(Mk2.OtherAlarmsStatus.Hp10Rate2Latched) ? AlarmStatus.LatchedRateAlarm : 0)
                | (otherAlarms.HasFlag(Mk2.OtherAlarmsStatus.ReturnForRead) ? AlarmStatus.ReturnForRead : 0)
                | (otherAlarms.HasFlag(Mk2.OtherAlarmsStatus.BatteryLow) ? AlarmStatus.LowBattery : 0);

            return status;
        }

        /// <summary>
        /// EpdNotValid is taken from the operating flags rather than the fault flags and maps to
        /// NotInitialized, so IsFaulty also reports an invalid Mk2 device.
        /// </summary>
        public static ErrorStatus AsTruDoseStatus(this Mk2.ErrorStatus faultStatus, Mk2.OperatingStatus operatingStatus)
        {
            ErrorStatus status =
                (faultStatus.HasFlag(Mk2.ErrorStatus.DetThreshFault) ? ErrorStatus.BadThreshold : 0)
                | (faultStatus.HasFlag(Mk2.ErrorStatus.CalFactorFault) ? ErrorStatus.BadSensitivities : 0)
                | (faultStatus.HasFlag(Mk2.ErrorStatus.DetTestFail) ? ErrorStatus.DetectorTestFail : 0)
                | (faultStatus.HasFlag(Mk2.ErrorStatus.EepromFault) ? ErrorStatus.EepromFailure : 0)
                | (faultStatus.HasFlag(Mk2.ErrorStatus.FaultLogged) ? ErrorStatus.ErrorLogged : 0)
                | (faultStatus.HasFlag(Mk2.ErrorStatus.CommsLost) ? ErrorStatus.EarlyCommsTermination : 0)
                | (operatingStatus.HasFlag(Mk2.OperatingStatus.EpdNotValid) ? ErrorStatus.NotInitialized : 0);
            
            return status;
        }
    }
}
