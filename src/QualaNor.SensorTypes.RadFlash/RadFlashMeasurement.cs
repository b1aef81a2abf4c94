using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;

namespace QualaNor.SensorTypes.RadFlash
{
	/// <summary>
	/// The XML type name RadFlash, not the class name, is what serialized measurements carry, so
	/// renaming the class leaves stored data readable but changing this name does not. The alarm
	/// flags below mirror those on RadFlashResult with the same classifications, so a change to one
	/// list belongs in both.
	/// </summary>
	[System.Xml.Serialization.XmlType(TypeName = "RadFlash")]
	public class RadFlashMeasurement : Providers.GammaDosemeterMeasurement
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
	}
}
