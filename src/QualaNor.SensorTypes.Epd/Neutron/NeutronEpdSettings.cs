using Sylenix.Observable;
using Sylenix.CS.Attributes;
using QualaNor.Providers;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.Epd.Strings;
using QualaNor.SensorTypes.Units;
using AlarmClassification = QualaNor.SensorTypes.Attributes.AlarmClassification;

namespace QualaNor.SensorTypes.Epd.Neutron
{
	/// <summary>
	/// Holds alarm and warning thresholds for a neutron EPD, kept separately for gamma (HpG),
	/// neutron (HpN) and their combined value (HpGPlusN). The constructor sets the gamma defaults
	/// and derives the neutron and combined dose defaults from them. The explicit IGammaThresholds
	/// members map the generic Hp10 slots onto the combined thresholds. The Order attributes list
	/// the combined thresholds first, then gamma, then neutron.
	/// </summary>
	[JSViewModel]
	public class NeutronEpdSettings : BaseEpdSettings, INeutronThresholds
	{
		public NeutronEpdSettings()
		{
			HpGDoseAlarmThreshold = 10;
			HpGDoseRateWarningThreshold = 20;
			HpGDoseRateAlarmThreshold = 20;
			// Neutron defaults are five times the gamma ones: the dose alarm goes from 10 to 50,
			// and the rate warning and alarm from 20 to 100 each. The combined dose alarm is then
			// 10 + 50 = 60.
			var n = 5;
			// These lines read the gamma values set just above, so they must stay after those
			// assignments; otherwise they would be computed from whatever the properties held
			// before.
			HpNDoseAlarmThreshold = HpGDoseAlarmThreshold * n;
			HpNDoseRateWarningThreshold = HpGDoseRateWarningThreshold * n;
			HpNDoseRateAlarmThreshold = HpGDoseRateAlarmThreshold * n;
			HpGPlusNDoseAlarmThreshold = HpGDoseAlarmThreshold + HpNDoseAlarmThreshold;
		}

		#region Values

		[Order(-10)]
		[UnitType(typeof(Dose))]
		[Display("HpGPlusNDoseAlarmThreshold", typeof(LocalizedText))]
		[ThresholdProperty(typeof(INeutronDosemeterMeasurement), "HpGPlusNDose")]
		public double HpGPlusNDoseAlarmThreshold
		{
			get;
			set;
		}

		/// <summary>
		/// On each rate property, the warning threshold has ThresholdProperty Order 0 and the alarm
		/// has Order 1, the same pattern used for gamma and neutron below.
		/// </summary>
		[Order(-9)]
		[UnitType(typeof(DoseRate))]
		[Display("HpGPlusNDoseRateWarningThreshold", typeof(LocalizedText))]
		[ThresholdProperty(typeof(INeutronDosemeterMeasurement), "HpGPlusNDoseRate", Order = 0)]
		public double HpGPlusNDoseRateWarningThreshold
		{
			get;
			set;
		}

		[Order(-8)]
		[UnitType(typeof(DoseRate))]
		[Display("HpGPlusNDoseRateAlarmThreshold", typeof(LocalizedText))]
		[ThresholdProperty(typeof(INeutronDosemeterMeasurement), "HpGPlusNDoseRate", Order = 1)]
		public double HpGPlusNDoseRateAlarmThreshold
		{
			get;
			set;
		}

		[Order(-7)]
		[UnitType(typeof(Dose))]
		[Display("HpGDoseAlarmThreshold", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[ThresholdProperty(typeof(INeutronDosemeterMeasurement), "HpGDose")]
		public double HpGDoseAlarmThreshold
		{
			get;
			set;
		}

		[Order(-6)]
		[UnitType(typeof(DoseRate))]
		[Display("HpGDoseRateWarningThreshold", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[ThresholdProperty(typeof(INeutronDosemeterMeasurement), "HpGDoseRate", Order = 0)]
		public double HpGDoseRateWarningThreshold
		{
			get;
			set;
		}

		[Order(-5)]
		[UnitType(typeof(DoseRate))]
		[Display("HpGDoseRateAlarmThreshold", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[ThresholdProperty(typeof(INeutronDosemeterMeasurement), "HpGDoseRate", Order = 1)]
		public double HpGDoseRateAlarmThreshold
		{
			get;
			set;
		}

		[Order(-4)]
		[UnitType(typeof(Dose))]
		[Display("HpNDoseAlarmThreshold", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[ThresholdProperty(typeof(INeutronDosemeterMeasurement), "HpNDose")]
		public double HpNDoseAlarmThreshold
		{
			get;
			set;
		}

		[Order(-3)]
		[UnitType(typeof(DoseRate))]
		[Display("HpNDoseRateWarningThreshold", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[ThresholdProperty(typeof(INeutronDosemeterMeasurement), "HpNDoseRate", Order = 0)]
		public double HpNDoseRateWarningThreshold
		{
			get;
			set;
		}

		[Order(-2)]
		[UnitType(typeof(DoseRate))]
		[Display("HpNDoseRateAlarmThreshold", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[ThresholdProperty(typeof(INeutronDosemeterMeasurement), "HpNDoseRate", Order = 1)]
		public double HpNDoseRateAlarmThreshold
		{
			get;
			set;
		}
		#endregion

		#region Interface
		/// <summary>
		/// Code that knows only IGammaThresholds reads and writes the combined values here, not the
		/// gamma-only ones, which have no such mapping.
		/// </summary>
		double IGammaThresholds.Hp10DoseAlarmThreshold
		{
			get => HpGPlusNDoseAlarmThreshold;
			set => HpGPlusNDoseAlarmThreshold = value;
		}

		double IGammaThresholds.Hp10DoseRateAlarmThreshold
		{
			get => HpGPlusNDoseRateAlarmThreshold;
			set => HpGPlusNDoseRateAlarmThreshold = value;
		}

		double IGammaThresholds.Hp10DoseRateWarningThreshold
		{
			get => HpGPlusNDoseRateWarningThreshold;
			set => HpGPlusNDoseRateWarningThreshold = value;
		}

		#endregion
	}
}
