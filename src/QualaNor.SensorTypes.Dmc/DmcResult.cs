/*
 * Holds one DMC reading as a sensor result: wearer and issue details, Hp10 thresholds and peak,
 * model, device status, and alarm and error bit sets. AlarmStatus and ErrorStatus are typed views
 * over the internal int fields, which carry the database mapping. The stored form is therefore the
 * raw integer, and the enum properties cast both ways. IsAlarmed and IsFaulted are worked out from
 * those values and have no setter. The explicit interface members at the end pass Hp10Dose,
 * Hp07Dose, SerialNo and Timestamp through to the class properties of the same name.
 */
using System;
using Sylenix.CS.Attributes;
using Sylenix.Observable.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;
using QualaNor.SensorTypes.Units;

namespace QualaNor.SensorTypes.Dmc;

[JSViewModel]
public class DmcResult : SensorResult, IEpdResult, ISensorResult, IGammaThresholds, IDoseTimeResult
{
   /// <summary>
   /// The mapping names the public ErrorStatus property but is marked internal; any int, including
   /// bits no ErrorStatus member names, round-trips unchanged through the cast.
   /// </summary>
   [ObservableDbMapping(nameof(ErrorStatus), isInternal: true)]
   internal int errorStatus { get; set; }

   /// <summary>
   /// Same pattern as errorStatus, backing the AlarmStatus property.
   /// </summary>
   [ObservableDbMapping(nameof(AlarmStatus), isInternal: true)]
   internal int alarmStatus { get; set; }

   [Display(nameof(LocalizedText.DoseTimeSeconds), typeof(LocalizedText))]
   [Units("s")]
   public int DoseTimeSeconds { get; set; }

   /// <summary>
   /// True for any set bit, including acknowledgement alone: an alarmStatus of 256, which is
   /// WarningsAcknowledged, gives true.
   /// </summary>
   [Display(nameof(Resources.LocalizedText.DmcResult_IsAlarmed), typeof(Resources.LocalizedText))]
   public bool IsAlarmed => AlarmStatus != 0;

   [Display(nameof(Resources.LocalizedText.DmcResult_IsIssued), typeof(Resources.LocalizedText))]
   public bool IsIssued { get; set; }

   [Display(nameof(Resources.LocalizedText.DmcResult_WearerName), typeof(Resources.LocalizedText))]
   public string WearerName { get; set; }

   [Display(nameof(Resources.LocalizedText.DmcResult_WearerId), typeof(Resources.LocalizedText))]
   public string WearerId { get; set; }

   [Display(nameof(Resources.LocalizedText.DmcResult_IsTelemetryEnabled), typeof(Resources.LocalizedText))]
   public bool IsTelemetryEnabled { get; set; }

   [Display(nameof(Resources.LocalizedText.DmcResult_TaskId), typeof(Resources.LocalizedText))]
   public string TaskId { get; set; }

   /// <summary>
   /// True for any set error bit; Restart alone, a value of 32, makes it true.
   /// </summary>
   [Display(nameof(Resources.LocalizedText.DmcResult_IsFaulted), typeof(Resources.LocalizedText))]
   public bool IsFaulted => ErrorStatus != 0;

   [UnitType(typeof(Dose))]
   [Display(nameof(LocalizedText.Hp10DoseAlarmThreshold), typeof(LocalizedText))]
   [ThresholdProperty(typeof(DmcResult), nameof(Hp10Dose))]
   public double Hp10DoseAlarmThreshold { get; set; }

   /// <summary>
   /// This is a rate threshold, marked as a DoseRate unit and tied to Hp10PeakRate.
   /// </summary>
   [UnitType(typeof(DoseRate))]
   [Display(nameof(LocalizedText.Hp10DoseRateAlarmThreshold), typeof(LocalizedText))]
   [ThresholdProperty(typeof(DmcResult), nameof(Hp10PeakRate))]
   public double Hp10DoseRateAlarmThreshold { get; set; }

   /// <summary>
   /// Like the rate alarm threshold, this is tied by ThresholdProperty to Hp10PeakRate, not to
   /// Hp10Dose.
   /// </summary>
   [UnitType(typeof(DoseRate))]
   [Display(nameof(LocalizedText.Hp10DoseRateWarningThreshold), typeof(LocalizedText))]
   [ThresholdProperty(typeof(DmcResult), nameof(Hp10PeakRate))]
   public double Hp10DoseRateWarningThreshold { get; set; }

   [Display(nameof(LocalizedText.ErrorStatus), typeof(LocalizedText))]
   public ErrorStatus ErrorStatus
   {
      // The cast does not check the bits, so values outside the declared flags pass through as
      // they are.
      get => (ErrorStatus)errorStatus;
      set => errorStatus = (int)value;
   }

   [Display(nameof(LocalizedText.AlarmStatus), typeof(LocalizedText))]
   public AlarmStatus AlarmStatus
   {
      get => (AlarmStatus)alarmStatus;
      set => alarmStatus = (int)value;
   }

   [Display(nameof(Resources.LocalizedText.DmcResult_IsAltProtocolModeEnabled), typeof(Resources.LocalizedText))]
   public bool IsAltProtocolModeEnabled { get; set; }

   [UnitType(typeof(DoseRate))]
   [Display(nameof(LocalizedText.Hp10PeakRate), typeof(LocalizedText))]
   public double Hp10PeakRate { get; set; }

   [Display(nameof(LocalizedText.Hp10PeakTime), typeof(LocalizedText))]
   public DateTime? Hp10PeakTime { get; set; }

   [Display(nameof(Resources.LocalizedText.DmcResult_Model), typeof(Resources.LocalizedText))]
   public DmcModel Model { get; set; }

   [Display(nameof(Resources.LocalizedText.DmcResult_DeviceStatus), typeof(Resources.LocalizedText))]
   public DmcDeviceStatus DeviceStatus { get; set; }

   #region IEpdResult

   /// <summary>
   /// Explicit members are reached only through the interface type and forward reads and writes
   /// straight to the class's own properties.
   /// </summary>
   double IEpdResult.Hp10Dose
   {
      get => Hp10Dose;
      set => Hp10Dose = value;
   }

   double? IEpdResult.Hp07Dose
   {
      get => Hp07Dose;
      set => Hp07Dose = value;
   }

   string ISensorResult.SerialNo
   {
      get => SerialNo;
      set => SerialNo = value;
   }

   DateTimeOffset ISensorResult.Timestamp
   {
      get => Timestamp;
      set => Timestamp = value;
   }

   #endregion
}
