/*
 * Holds one device reading as a flat record of dose, dose-rate, count-rate, activity, temperature
 * and battery values, alarm settings and boolean alarm flags. Each property carries attributes
 * that give its display order, a label key with the resource class it lives in, and a unit type or
 * a literal unit. Alarm flags also carry an alarm classification and a description key. The only
 * behaviour is a battery estimate: the instance method passes its own BatteryType and
 * BatteryVoltage to a static lookup. That lookup maps the voltage to a coarse percentage step, or
 * throws for battery types it does not handle.
 */
using System;
using Sylenix;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;
using QualaNor.SensorTypes.RadEye.Resources.Strings;

namespace QualaNor.SensorTypes.RadEye
{
    /// <summary>
    /// Adds device-specific properties to Providers.Measurement. Label and description keys are
    /// looked up in two resource classes, RadEyeText and SensorTypes.Resources.LocalizedText, so a
    /// renamed key must exist in the class named beside it.
    /// </summary>
    public class RadEyeMeasurement : Providers.Measurement
    {
        /// <summary>
        /// Order -1 is the lowest value in this class, so Type comes before every measurement value
        /// and alarm flag when orders are compared numerically.
        /// </summary>
        [OrderAttribute(-1)]
        [DisplayAttribute("Type", typeof(RadEyeText))]
        public string Type { get; set; }

        /// <summary>
        /// Measurement values use orders from 101 upward. Alarm flags use 1 to 12, so the two
        /// groups fall in separate ranges.
        /// </summary>
        [OrderAttribute(101)]
        [UnitType(typeof(DoseRate))]
        [DisplayAttribute("DoseRate", typeof(SensorTypes.Resources.LocalizedText))]
        public double DoseRate { get; set; }
        
        /// <summary>
        /// The fractional order 101.5 places DoseRate2 between DoseRate (101) and
        /// DoseRateThreshold1 (102) without renumbering. CountRate2 (107.5) and Activity1/Activity2
        /// (109.1, 109.2) use the same pattern.
        /// </summary>
        [OrderAttribute(101.5)]
        [UnitType(typeof(DoseRate))]
        [DisplayAttribute("DoseRate2", typeof(RadEyeText))]
        public double DoseRate2 { get; set; }

        [OrderAttribute(102)]
        [UnitType(typeof(DoseRate))]
        [DisplayAttribute("DoseRateThreshold1", typeof(RadEyeText))]
        public double DoseRateThreshold1 { get; set; }

        [OrderAttribute(103)]
        [UnitType(typeof(DoseRate))]
        [DisplayAttribute("DoseRateThreshold2", typeof(RadEyeText))]
        public double DoseRateThreshold2 { get; set; }

        [OrderAttribute(104)]
        [UnitType(typeof(Dose))]
        [DisplayAttribute("Dose", typeof(SensorTypes.Resources.LocalizedText))]
        public double Dose { get; set; }

        [OrderAttribute(105)]
        [UnitType(typeof(Dose))]
        [DisplayAttribute("DoseThreshold1", typeof(RadEyeText))]
        public double DoseThreshold1 { get; set; }

        [OrderAttribute(106)]
        [UnitType(typeof(Dose))]
        [DisplayAttribute("DoseThreshold2", typeof(RadEyeText))]
        public double DoseThreshold2 { get; set; }

        [OrderAttribute(107)]
        [UnitType(typeof(CountRate))]
        [DisplayAttribute("CountRate", typeof(RadEyeText))]
        public double CountRate { get; set; }
        
        [OrderAttribute(107.5)]
        [UnitType(typeof(CountRate))]
        [DisplayAttribute("CountRate2", typeof(RadEyeText))]
        public double CountRate2 { get; set; }

        [OrderAttribute(108)]
        [UnitType(typeof(CountRate))]
        [DisplayAttribute("CountRateThreshold1", typeof(RadEyeText))]
        public double CountRateThreshold1 { get; set; }

        [OrderAttribute(109)]
        [UnitType(typeof(CountRate))]
        [DisplayAttribute("CountRateThreshold2", typeof(RadEyeText))]
        public double CountRateThreshold2 { get; set; }
        
        /// <summary>
        /// Activity1 and Activity2 both use the Radioactivity unit type and sit between
        /// CountRateThreshold2 (109) and Temperature (110).
        /// </summary>
        [OrderAttribute(109.1)]
        [UnitType(typeof(Radioactivity))]
        [DisplayAttribute("Activity1", typeof(SensorTypes.Resources.LocalizedText))]
        public double Activity1 { get; set; }

        [OrderAttribute(109.2)]
        [UnitType(typeof(Radioactivity))]
        [DisplayAttribute("Activity2", typeof(SensorTypes.Resources.LocalizedText))]
        public double Activity2 { get; set; }
        
        [OrderAttribute(110)]
        [UnitType(typeof(Temperature))]
        [DisplayAttribute("Temperature", typeof(SensorTypes.Resources.LocalizedText))]
        public double Temperature { get; set; }

        /// <summary>
        /// BatteryVoltage is the voltage GetBatteryPercentage compares against its tables. It
        /// declares its unit through a resource key with Precision 0 rather than through a
        /// UnitType.
        /// </summary>
        [OrderAttribute(111)]
        [UnitsAttribute("Unit_Volts", typeof(SensorTypes.Resources.LocalizedText), Precision = 0)]
        [DisplayAttribute("BatteryVoltage", typeof(SensorTypes.Resources.LocalizedText))]
        public double BatteryVoltage { get; set; }

        /// <summary>
        /// BatteryType chooses which voltage table GetBatteryPercentage uses. Only Alkaline and
        /// NiMh have tables, and any other value makes the lookup throw.
        /// </summary>
        [OrderAttribute(112)]
        [DisplayAttribute("BatteryType", typeof(SensorTypes.Resources.LocalizedText))]
        public BatteryType BatteryType { get; set; }
        
        [OrderAttribute(113)]
        [DisplayAttribute("AlarmLevel1Mode", typeof(RadEyeText))]
        public string AlarmLevel1Mode { get; set; }

        [OrderAttribute(114)]
        [DisplayAttribute("AlarmLevel2Mode", typeof(RadEyeText))]
        public string AlarmLevel2Mode { get; set; }

        /// <summary>
        /// SigmaAlarm has no unit attribute, unlike Alarm1Sigma and SigmaMinimumRate, which are
        /// tagged as count rates.
        /// </summary>
        [OrderAttribute(115)]
        [DisplayAttribute("SigmaAlarm", typeof(RadEyeText))]
        public double SigmaAlarm { get; set; }

        [OrderAttribute(116)]
        [UnitType(typeof(CountRate))]
        [DisplayAttribute("Alarm1Sigma", typeof(RadEyeText))]
        public double Alarm1Sigma { get; set; }

        [OrderAttribute(117)]
        [UnitType(typeof(CountRate))]
        [DisplayAttribute("SigmaMinimumRate", typeof(RadEyeText))]
        public double SigmaMinimumRate { get; set; }
        
        /// <summary>
        /// NbrLowEnergy and NbrHighEnergy take the literal "%" unit instead of a UnitType, while
        /// NbrMinimumRate is a count rate.
        /// </summary>
        [OrderAttribute(118)]
        [UnitsAttribute("%")]
        [DisplayAttribute("NbrLowEnergy", typeof(RadEyeText))]
        public double NbrLowEnergy { get; set; }

        [OrderAttribute(119)]
        [UnitsAttribute("%")]
        [DisplayAttribute("NbrHighEnergy", typeof(RadEyeText))]
        public double NbrHighEnergy { get; set; }

        [OrderAttribute(120)]
        [UnitType(typeof(CountRate))]
        [DisplayAttribute("NbrMinimumRate", typeof(RadEyeText))]
        public double NbrMinimumRate { get; set; }
        
        /// <summary>
        /// PhoneBatteryPercent is stored exactly as set. It is not derived from BatteryVoltage and
        /// GetBatteryPercentage does not read it.
        /// </summary>
        [OrderAttribute(121)]
        [UnitsAttribute("%")]
        [DisplayAttribute("PhoneBatteryPercent", typeof(RadEyeText))]
        public double PhoneBatteryPercent { get; set; }

        /// <summary>
        /// HvErrorAlarm, DetectorErrorAlarm, WatchdogErrorAlarm and EepromErrorAlarm are the flags
        /// classified as ServiceAlarm, and all four share order 1.
        /// </summary>
        [OrderAttribute(1)]
        [AlarmClassification(AlarmClassification.ServiceAlarm)]
        [DisplayAttribute("HvErrorAlarm", typeof(RadEyeText))]
        [DescriptionAttribute("HvErrorAlarm_Description", typeof(RadEyeText))]
        public bool HvErrorAlarm { get; set; }

        [OrderAttribute(1)]
        [AlarmClassification(AlarmClassification.ServiceAlarm)]
        [DisplayAttribute("DetectorErrorAlarm", typeof(RadEyeText))]
        [DescriptionAttribute("DetectorErrorAlarm_Description", typeof(RadEyeText))]
        public bool DetectorErrorAlarm { get; set; }

        /// <summary>
        /// BatteryLowAlarm is the only flag classified as Warning. Its order of 12 is the highest
        /// among the flags, and its label comes from the shared LocalizedText class.
        /// </summary>
        [OrderAttribute(12)]
        [AlarmClassification(AlarmClassification.Warning)]
        [DisplayAttribute("BatteryLowAlarm", typeof(SensorTypes.Resources.LocalizedText))]
        [DescriptionAttribute("BatteryLowAlarm_Description", typeof(RadEyeText))]
        public bool BatteryLowAlarm { get; set; }

        [OrderAttribute(1)]
        [AlarmClassification(AlarmClassification.ServiceAlarm)]
        [DisplayAttribute("WatchdogErrorAlarm", typeof(RadEyeText))]
        [DescriptionAttribute("WatchdogErrorAlarm_Description", typeof(RadEyeText))]
        public bool WatchdogErrorAlarm { get; set; }

        [OrderAttribute(1)]
        [AlarmClassification(AlarmClassification.ServiceAlarm)]
        [DisplayAttribute("EepromErrorAlarm", typeof(SensorTypes.Resources.LocalizedText))]
        [DescriptionAttribute("EepromErrorAlarm_Description", typeof(RadEyeText))]
        public bool EepromErrorAlarm { get; set; }

        /// <summary>
        /// Every flag from here down is classified as Alarm. Several share an order value (2, 3 and
        /// 9 each appear more than once), so their relative placement among equals is not fixed by
        /// this class.
        /// </summary>
        [OrderAttribute(2)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("OverloadAlarm", typeof(RadEyeText))]
        [DescriptionAttribute("OverloadAlarm_Description", typeof(RadEyeText))]
        public bool OverloadAlarm { get; set; }

        [OrderAttribute(9)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("RateAlarm", typeof(RadEyeText))]
        [DescriptionAttribute("RateAlarm_Description", typeof(RadEyeText))]
        public bool RateAlarm { get; set; }

        [OrderAttribute(2)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("DoseAlarm", typeof(RadEyeText))]
        [DescriptionAttribute("DoseAlarm_Description", typeof(RadEyeText))]
        public bool DoseAlarm { get; set; }

        [OrderAttribute(2)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("ActivityAlarm", typeof(SensorTypes.Resources.LocalizedText))]
        [DescriptionAttribute("ActivityAlarm_Description", typeof(RadEyeText))]
        public bool ActivityAlarm { get; set; }

        [OrderAttribute(5)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("SafetyAlarm", typeof(RadEyeText))]
        [DescriptionAttribute("SafetyAlarm_Description", typeof(RadEyeText))]
        public bool SafetyAlarm { get; set; }

        [OrderAttribute(11)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("DoseRateThreshold1Alarm", typeof(RadEyeText))]
        [DescriptionAttribute("DoseRateThreshold1Alarm_Description", typeof(RadEyeText))]
        public bool DoseRateThreshold1Alarm { get; set; }

        [OrderAttribute(10)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("DoseRateThreshold2Alarm", typeof(RadEyeText))]
        [DescriptionAttribute("DoseRateThreshold2Alarm_Description", typeof(RadEyeText))]
        public bool DoseRateThreshold2Alarm { get; set; }

        [OrderAttribute(4)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("DoseThreshold1Alarm", typeof(RadEyeText))]
        [DescriptionAttribute("DoseThreshold1Alarm_Description", typeof(RadEyeText))]
        public bool DoseThreshold1Alarm { get; set; }

        [OrderAttribute(3)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("DoseThreshold2", typeof(RadEyeText))]
        [DescriptionAttribute("DoseThreshold2Alarm_Description", typeof(RadEyeText))]
        public bool DoseThreshold2Alarm { get; set; }

        [OrderAttribute(7)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("LowEnergyAlarm", typeof(RadEyeText))]
        [DescriptionAttribute("LowEnergyAlarm_Description", typeof(RadEyeText))]
        public bool LowEnergyAlarm { get; set; }

        [OrderAttribute(6)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("HighEnergyAlarm", typeof(RadEyeText))]
        [DescriptionAttribute("HighEnergyAlarm_Description", typeof(RadEyeText))]
        public bool HighEnergyAlarm { get; set; }

        [OrderAttribute(8)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("NbrAlarm", typeof(RadEyeText))]
        [DescriptionAttribute("NbrAlarm_Description", typeof(RadEyeText))]
        public bool NbrAlarm { get; set; }

        /// <summary>
        /// CountAlarmOrRateAlarmOrLevelAlarm shares order 9 with RateAlarm.
        /// </summary>
        [OrderAttribute(9)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("CountAlarmOrRateAlarmOrLevelAlarm", typeof(RadEyeText))]
        [DescriptionAttribute("CountAlarmOrRateAlarmOrLevelAlarm_Description", typeof(RadEyeText))]
        public bool CountAlarmOrRateAlarmOrLevelAlarm { get; set; }

        [OrderAttribute(3)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("CountRateThreshold1Alarm", typeof(RadEyeText))]
        [DescriptionAttribute("CountRateThreshold1Alarm_Description", typeof(RadEyeText))]
        public bool CountRateThreshold1Alarm { get; set; }

        [OrderAttribute(3)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("CountRateThreshold2Alarm", typeof(RadEyeText))]
        [DescriptionAttribute("CountRateThreshold2Alarm_Description", typeof(RadEyeText))]
        public bool CountRateThreshold2Alarm { get; set; }

        [OrderAttribute(3)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("Level1Alarm", typeof(RadEyeText))]
        [DescriptionAttribute("Level1Alarm_Description", typeof(RadEyeText))]
        public bool Level1Alarm { get; set; }

        [OrderAttribute(3)]
        [AlarmClassification(AlarmClassification.Alarm)]
        [DisplayAttribute("Level2Alarm", typeof(RadEyeText))]
        [DescriptionAttribute("Level2Alarm_Description", typeof(RadEyeText))]
        public bool Level2Alarm { get; set; }

        /// <summary>
        /// https://www.duracell.com/en-US/braille-battery-chart/
        /// </summary>
        public double GetBatteryPercentage()
        {
            // Passes the current BatteryType and BatteryVoltage to the static overload. Set both
            // before calling, because an unsupported BatteryType throws here too.
            return GetBatteryPercentage(this.BatteryType, this.BatteryVoltage);
        }

        /// <summary>
        /// Needs no instance state, so callers holding only a type and a voltage can use it. It
        /// returns only 0, 25, 50, 75 or 100. Each table is a chain of inclusive upper bounds
        /// checked from lowest to highest, and the first bound the voltage does not exceed decides
        /// the step.
        /// </summary>
        public static double GetBatteryPercentage(BatteryType batteryType, double batteryVoltage)
        {
            switch (batteryType)
            {
                // Alkaline example: 2.1 V returns 0 because the bound is inclusive. 2.15 V passes
                // the first check and meets the second, giving 25. 2.65 V gives 75, and 3.0 V
                // falls through every check to 100. Any voltage at or below 2.1, including
                // negative values, gives 0.
                case BatteryType.Alkaline:
                    if (batteryVoltage <= 2.1) return 0;
                    if (batteryVoltage <= 2.2) return 25;
                    if (batteryVoltage <= 2.6) return 50;
                    if (batteryVoltage <= 2.7) return 75;
                    return 100;
                // NiMh uses a narrower band, 2.35 to 2.64 V. For example, 2.5 V exceeds 2.35 and
                // 2.45 but not 2.55, so it returns 50, and 2.64 V exactly still gives 75. A NaN
                // voltage makes every comparison false in either table, so it reaches the final
                // return of 100.
                case BatteryType.NiMh:
                    if (batteryVoltage <= 2.35) return 0;
                    if (batteryVoltage <= 2.45) return 25;
                    if (batteryVoltage <= 2.55) return 50;
                    if (batteryVoltage <= 2.64) return 75;
                    return 100;
                // Every other BatteryType value, including values not defined in the enum, ends
                // here.
                default:
                    // The message names both the display string and the raw enum value of the
                    // rejected type, so the caller can see which battery type failed.
                    throw new NotSupportedException($"{nameof(RadEyeMeasurement)} doesn't support getting the battery percentage for {batteryType.ToDisplayString()} ({batteryType}) batteries.");
            }
        }
    }
}
