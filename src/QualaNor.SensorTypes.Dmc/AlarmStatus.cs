using System;

namespace QualaNor.SensorTypes.Dmc;

/* These are intentionally flags so we can bit shift more easily in the drivers. */
[Flags]
public enum AlarmStatus
{
   /// <summary>
   /// The sensor has no alarms
   /// </summary>
   NoAlarm = 0,

   /// <summary>
   /// The sensor is dose saturated
   /// </summary>
   DoseSaturation = 1 << 0,

   /// <summary>
   /// The sensor is in the alarm range for dose
   /// </summary>
   DoseAlarm = 1 << 1,

   /// <summary>
   /// The sensor is in the alarm range for dose rate
   /// </summary>
   DoseRateAlarm = 1 << 2,

   /// <summary>
   /// The sensor is in the alarm warning range for dose
   /// </summary>
   DoseWarning = 1 << 3,

   /// <summary>
   /// The sensor is in the alarm warning range for dose rate
   /// </summary>
   DoseRateWarning = 1 << 4,

   /// <summary>
   /// The sensor has 13% of its power remaining in its battery to operate.
   /// </summary>
   RuntimeWarning = 1 << 5,

   /// <summary>
   /// The last measurement was saturated
   /// </summary>
   IntegrationTimeSaturation = 1 << 6,

   /// <summary>
   /// The alarm has been acknowleded.
   /// </summary>
   WarningsAcknowledged = 1 << 8,

   /// <summary>
   /// The remaining sample measurement time indicates the dose alarm will be met
   /// </summary>
   RemainingTimeAlarm = 1 << 11,

   /// <summary>
   /// The last dose rate measurement exceeded the upper bound of the sensor's specified linear response
   /// </summary>
   RateSaturation = 1 << 20,

   // The names the DMC 2000 status conversion uses, each on the bit of the same condition.
   NoError = NoAlarm,
   DoseAlarmPrimary = DoseAlarm,
   RateAlarmPrimary = DoseRateAlarm,
   DoseAlarmSecondary = DoseWarning,
   RateAlarmSecondary = DoseRateWarning,
   RateAlarm = RateSaturation,
   TimerAlarmExpired = RemainingTimeAlarm
}
