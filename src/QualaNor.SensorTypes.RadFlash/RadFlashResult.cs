/*
 * Holds one RadFlash reading as a result object: battery and dose time, device versions, the
 * device clock settings, seven alarm flags and three Hp10 thresholds. Display, Units and UnitType
 * attributes give each value its localized label and unit, and AlarmClassification ranks each
 * flag. IsAlarmed combines the flags into one state. The explicit interface members hold no values
 * of their own; they read and write the Hp10Dose, Hp07Dose, SerialNo and Timestamp properties
 * inherited from SensorResult, so both views always show the same data.
 */
using System;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.RadFlash
{
	[JSViewModel]
	public class RadFlashResult : SensorResult, IEpdResult, IGammaThresholds, IDoseTimeResult
	{
		/// <summary>
		/// Battery Level
		/// </summary>
		[Display(nameof(LocalizedText.BatteryLevel), typeof(LocalizedText))]
		[Units("%")]
		public int BatteryLevel { get; set; }

		/// <summary>
		/// Dose Time
		/// </summary>
		[Display(nameof(LocalizedText.DoseTimeSeconds), typeof(LocalizedText))]
		[Units("s")]
		public int DoseTimeSeconds { get; set; }

		/// <summary>
		/// Hardware version
		/// </summary>
		[Display(nameof(LocalizedText.HardwareVersion), typeof(LocalizedText))]
		public string HardwareVersion { get; set; }

		/// <summary>
		/// Firmware version
		/// </summary>
		[Display(nameof(LocalizedText.FirmwareVersion), typeof(LocalizedText))]
		public string FirmwareVersion { get; set; }

		/// <summary>
		/// Bluetooth version
		/// </summary>
		[Display(nameof(LocalizedText.BluetoothVersion), typeof(LocalizedText))]
		public string BluetoothVersion { get; set; }

		/// <summary>
		/// Device Time and Date (local)
		/// </summary>
		[Display(nameof(RadFlash.Strings.LocalizedText.DeviceTime), typeof(RadFlash.Strings.LocalizedText))]
		public DateTimeOffset DeviceTime { get; set; }

		/// <summary>
		/// Time Zone
		/// </summary>
		[Display(nameof(RadFlash.Strings.LocalizedText.TimeZone), typeof(RadFlash.Strings.LocalizedText))]
		public RadFlashTimeZone TimeZone { get; set; }

		/// <summary>
		/// Daylight Saving
		/// </summary>
		[Display(nameof(RadFlash.Strings.LocalizedText.DaylightSaving), typeof(RadFlash.Strings.LocalizedText))]
		public RadFlashDaylightSaving DaylightSaving { get; set; }

		/// <summary>
		/// Battery Low Alarm
		/// </summary>
		[AlarmClassification(AlarmClassification.INFORMATION)]
		[Display(nameof(LocalizedText.BatteryLowAlarm), typeof(LocalizedText))]
		public bool BatteryLowAlarm { get; set; }

		/// <summary>
		/// Alarm threshold 1 reached
		/// </summary>
		[AlarmClassification(AlarmClassification.INFORMATION)]
		[Display(nameof(LocalizedText.Hp10DoseRateAlarm1), typeof(LocalizedText))]
		public bool Hp10DoseRateAlarm1 { get; set; }

		/// <summary>
		/// Alarm threshold 2 reached
		/// </summary>
		[AlarmClassification(AlarmClassification.Warning)]
		[Display(nameof(LocalizedText.Hp10DoseRateAlarm2), typeof(LocalizedText))]
		public bool Hp10DoseRateAlarm2 { get; set; }

		/// <summary>
		/// Dose Alarm Threshold 1
		/// </summary>
		[AlarmClassification(AlarmClassification.INFORMATION)]
		[Display(nameof(LocalizedText.Hp10DoseAlarm1), typeof(LocalizedText))]
		public bool Hp10DoseAlarm1 { get; set; }

		/// <summary>
		/// Dose Alarm Threshold 2 (overrange) reached
		/// </summary>
		[AlarmClassification(AlarmClassification.Warning)]
		[Display(nameof(LocalizedText.Hp10DoseAlarm2), typeof(LocalizedText))]
		public bool Hp10DoseAlarm2 { get; set; }

		/// <summary>
		/// Internal Measurement System Overrange
		/// </summary>
		[AlarmClassification(AlarmClassification.Warning)]
		[Display(nameof(LocalizedText.OverrangeAlarm), typeof(LocalizedText))]
		public bool OverrangeAlarm { get; set; }

		/// <summary>
		/// Unit Failure
		/// </summary>
		[AlarmClassification(AlarmClassification.DEVICE_ERROR)]
		[Display(nameof(LocalizedText.UnitFaultAlarm), typeof(LocalizedText))]
		public bool UnitFaultAlarm { get; set; }

		/// <summary>
		/// Limit for the accumulated Hp10 dose; UnitType marks it as a dose, while the two rate
		/// thresholds below are dose rates.
		/// </summary>
		[UnitType(typeof(Units.Dose))]
		[Display(nameof(LocalizedText.Hp10DoseAlarmThreshold), typeof(LocalizedText))]
		public double Hp10DoseAlarmThreshold { get; set; }

		/// <summary>
		/// Rate limit paired with the alarm threshold below; both use the dose-rate unit family.
		/// </summary>
		[UnitType(typeof(Units.DoseRate))]
		[Display(nameof(LocalizedText.Hp10DoseRateWarningThreshold), typeof(LocalizedText))]
		public double Hp10DoseRateWarningThreshold { get; set; }

		[UnitType(typeof(Units.DoseRate))]
		[Display(nameof(LocalizedText.Hp10DoseRateAlarmThreshold), typeof(LocalizedText))]
		public double Hp10DoseRateAlarmThreshold { get; set; }

		/// <summary>
		/// True when any of the seven flags is set, whatever its classification, so an
		/// INFORMATION-level battery-low flag alone also makes the result alarmed; all flags false
		/// gives false.
		/// </summary>
		public bool IsAlarmed => BatteryLowAlarm
		                         || Hp10DoseAlarm1
		                         || Hp10DoseAlarm2
		                         || Hp10DoseRateAlarm1
		                         || Hp10DoseRateAlarm2
		                         || OverrangeAlarm
		                         || UnitFaultAlarm;
		/// <summary>
		/// Fixed answers for every RadFlash result: it is always issued, has no wearer name or id
		/// (null), and always has telemetry enabled.
		/// </summary>
		public bool IsIssued => true;
		public string WearerName => null;
		public string WearerId => null;
		public bool IsTelemetryEnabled => true;

		/// <summary>
		/// Sets nothing, so every property starts at its type default: zero, false, null strings
		/// and a default DeviceTime.
		/// </summary>
		public RadFlashResult()
		{ }

		/// <summary>
		/// Forwards to the inherited Hp10Dose, so a write through IEpdResult changes the value the
		/// class exposes.
		/// </summary>
		double IEpdResult.Hp10Dose
		{
			get { return Hp10Dose; }
			set { Hp10Dose = value; }
		}

		/// <summary>
		/// Nullable on the interface, so a result can carry no Hp07 dose; it forwards to the
		/// inherited value.
		/// </summary>
		double? IEpdResult.Hp07Dose
		{
			get { return Hp07Dose; }
			set { Hp07Dose = value; }
		}

		/// <summary>
		/// Forwards to the inherited SerialNo, keeping one stored serial number for both views.
		/// </summary>
		string ISensorResult.SerialNo
		{
			get { return SerialNo; }
			set { SerialNo = value; }
		}

		/// <summary>
		/// Forwards to the inherited Timestamp in the same way.
		/// </summary>
		DateTimeOffset ISensorResult.Timestamp
		{
			get { return Timestamp; }
			set { Timestamp = value; }
		}
	}
}
