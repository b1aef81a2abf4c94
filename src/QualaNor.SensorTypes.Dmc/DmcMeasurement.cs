/*
 * Adds a DMC reading's battery voltage and alarm flags to the gamma dosemeter measurement. The
 * attributes give each property its localized label. Battery also gets a volts unit. Each alarm
 * flag also gets the alarm class it is grouped under.
 */
using Sylenix.CS.Attributes;
using QualaNor.Providers;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Resources;
using DisplayAttribute = Sylenix.CS.Attributes.DisplayAttribute;

namespace QualaNor.SensorTypes.Dmc;

public class DmcMeasurement : GammaDosemeterMeasurement
{
   [Units(nameof(LocalizedText.Unit_Volts), typeof(LocalizedText))]
   [Display(nameof(LocalizedText.Battery), typeof(LocalizedText))]
   public double Battery { get; set; }

   /// <summary>
   /// BatteryLowAlarm is classed Battery and UnitFaultAlarm is classed Unit, while the over-range
   /// flag and both Hp10 flags share the Alarm class.
   /// </summary>
   [AlarmClassification(AlarmClassification.Battery)]
   [Display(nameof(LocalizedText.BatteryLowAlarm), typeof(LocalizedText))]
   public bool BatteryLowAlarm { get; set; }

   [AlarmClassification(AlarmClassification.Alarm)]
   [Display(nameof(LocalizedText.OverrangeAlarm), typeof(LocalizedText))]
   public bool OverrangeAlarm { get; set; }

   [AlarmClassification(AlarmClassification.Unit)]
   [Display(nameof(LocalizedText.UnitFaultAlarm), typeof(LocalizedText))]
   public bool UnitFaultAlarm { get; set; }

   [AlarmClassification(AlarmClassification.Alarm)]
   [Display(nameof(LocalizedText.Hp10DoseAlarm1), typeof(LocalizedText))]
   public bool Hp10DoseAlarm1 { get; set; }

   [AlarmClassification(AlarmClassification.Alarm)]
   [Display(nameof(LocalizedText.Hp10DoseRateAlarm1), typeof(LocalizedText))]
   public bool Hp10DoseRateAlarm1 { get; set; }
}
