using System;
using Sylenix.Observable;
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Epd.Abstractions;
using QualaNor.SensorTypes.Epd.Strings;
using QualaNor.SensorTypes.Units;

namespace QualaNor.SensorTypes.Epd.Neutron
{
	/// <summary>
	/// Holds a neutron EPD's result: dose, peak rate and peak time for gamma (HpG), neutron (HpN)
	/// and the combined value (HpGPlusN), plus dose and rate thresholds for each of the three. The
	/// combined dose has no storage of its own and lives in the inherited Hp10Dose, so the
	/// IEpdResult view and the combined view read the same value. The explicit IGammaThresholds
	/// members map the generic Hp10 threshold slots onto the combined thresholds. The IEpdResult
	/// and ISensorResult members forward to inherited properties, so code that knows only those
	/// interfaces works on this type unchanged.
	/// </summary>
	[JSViewModel]
	public class NeutronEpdResult : BaseEpdResult, IEpdResult, ISensorResult, IGammaThresholds
	{
		#region Values

		[UnitType(typeof(Dose))]
		[Display("HpGDose", typeof(LocalizedText))]
		public double HpGDose
		{
			get;
			set;
		}

		[UnitType(typeof(DoseRate))]
		[Display("HpGPeakRate", typeof(LocalizedText))]
		public double HpGPeakRate
		{
			get;
			set;
		}
		
		/// <summary>
		/// The peak time is nullable, so a result can hold a peak rate with no time at which it
		/// occurred.
		/// </summary>
		[Display("HpGPeakTime", typeof(LocalizedText))]
		public DateTime? HpGPeakTime
		{
			get;
			set;
		}

		[UnitType(typeof(Dose))]
		[Display("HpNDose", typeof(LocalizedText))]
		public double HpNDose
		{
			get;
			set;
		}

		[UnitType(typeof(DoseRate))]
		[Display("HpNPeakRate", typeof(LocalizedText))]
		public double HpNPeakRate
		{
			get;
			set;
		}

		[Display("HpNPeakTime", typeof(LocalizedText))]
		public DateTime? HpNPeakTime
		{
			get;
			set;
		}
		
		[UnitType(typeof(Dose))]
		[Display("HpGPlusNDose", typeof(LocalizedText))]
		public double HpGPlusNDose
		{
			// Reads and writes the inherited Hp10Dose. Setting HpGPlusNDose to 3 makes Hp10Dose 3
			// as well, and the other way round.
			get => Hp10Dose;
		    set => Hp10Dose = value;
		}


		[UnitType(typeof(DoseRate))]
		[Display("HpGPlusNPeakRate", typeof(LocalizedText))]
		public double HpGPlusNPeakRate
		{
			get;
			set;
		}
		
		[Display("HpGPlusNPeakTime", typeof(LocalizedText))]
		public DateTime? HpGPlusNPeakTime
		{
			get;
			set;
		}

		/// <summary>
		/// Through ThresholdProperty, each threshold names the type and property it applies to;
		/// here every one names EpdResult rather than this class.
		/// </summary>
		[UnitType(typeof(Dose))]
		[Display("HpGDoseAlarmThreshold", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[ThresholdProperty(typeof (EpdResult), "HpGDose")]
		public double HpGDoseAlarm
		{
			get;
			set;
		}

		/// <summary>
		/// Each channel has four rate thresholds (alarm on and off, warning on and off), and all
		/// four are tied to the same peak rate property.
		/// </summary>
		[UnitType(typeof(DoseRate))]
		[Display("HpGRateOnAlarmThreshold", typeof(LocalizedText))]
		[ThresholdProperty(typeof (EpdResult), "HpGPeakRate")]
		public double HpGRateOnAlarm
		{
			get;
			set;
		}

		[UnitType(typeof(DoseRate))]
		[Display("HpGRateOffAlarmThreshold", typeof(LocalizedText))]
		[ThresholdProperty(typeof (EpdResult), "HpGPeakRate")]
		public double HpGRateOffAlarm
		{
			get;
			set;
		}

		[UnitType(typeof(DoseRate))]
		[Display("HpGRateOnWarning", typeof(LocalizedText))]
		[ThresholdProperty(typeof (EpdResult), "HpGPeakRate")]
		public double HpGRateOnWarning
		{
			get;
			set;
		}

		[UnitType(typeof(DoseRate))]
		[Display("HpGRateOffWarning", typeof(LocalizedText))]
		[ThresholdProperty(typeof (EpdResult), "HpGPeakRate")]
		public double HpGRateOffWarning
		{
			get;
			set;
		}

		[UnitType(typeof(Dose))]
		[Display("HpNDoseAlarmThreshold", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[ThresholdProperty(typeof (EpdResult), "HpNDose")]
		public double HpNDoseAlarm
		{
			get;
			set;
		}

		[UnitType(typeof(DoseRate))]
		[Display("HpNRateOnThreshold", typeof(LocalizedText))]
		[ThresholdProperty(typeof (EpdResult), "HpNPeakRate")]
		public double HpNRateOnAlarm
		{
			get;
			set;
		}

		[UnitType(typeof(DoseRate))]
		[Display("HpNRateOffThreshold", typeof(LocalizedText))]
		[ThresholdProperty(typeof (EpdResult), "HpNPeakRate")]
		public double HpNRateOffAlarm
		{
			get;
			set;
		}

		[UnitType(typeof(DoseRate))]
		[Display("HpNRateOnWarning", typeof(LocalizedText))]
		[ThresholdProperty(typeof (EpdResult), "HpNPeakRate")]
		public double HpNRateOnWarning
		{
			get;
			set;
		}

		[UnitType(typeof(DoseRate))]
		[Display("HpNRateOffWarning", typeof(LocalizedText))]
		[ThresholdProperty(typeof (EpdResult), "HpNPeakRate")]
		public double HpNRateOffWarning
		{
			get;
			set;
		}
		
		/// <summary>
		/// The combined thresholds are the only ones reachable through the IGammaThresholds members
		/// below.
		/// </summary>
		[UnitType(typeof(Dose))]
		[Display("HpGPlusNDoseAlarm", typeof(LocalizedText))]
		[ThresholdProperty(typeof(EpdResult), "HpGPlusNDose")]
		public double HpGPlusNDoseAlarm
		{
			get;
			set;
		}
		
		[UnitType(typeof(DoseRate))]
		[Display("HpGPlusNRateOnAlarm", typeof(LocalizedText))]
		[ThresholdProperty(typeof(EpdResult), "HpGPlusNPeakRate")]
		public double HpGPlusNRateOnAlarm
		{
			get;
			set;
		}
		
		[UnitType(typeof(DoseRate))]
		[Display("HpGPlusNRateOffAlarm", typeof(LocalizedText))]
		[ThresholdProperty(typeof(EpdResult), "HpGPlusNPeakRate")]
		public double HpGPlusNRateOffAlarm
		{
			get;
			set;
		}
		
		[UnitType(typeof(DoseRate))]
		[Display("HpGPlusNRateOnWarning", typeof(LocalizedText))]
		[ThresholdProperty(typeof(EpdResult), "HpGPlusNPeakRate")]
		public double HpGPlusNRateOnWarning
		{
			get;
			set;
		}
		
		[UnitType(typeof(DoseRate))]
		[Display("HpGPlusNRateOffWarning", typeof(LocalizedText))]
		[ThresholdProperty(typeof(EpdResult), "HpGPlusNPeakRate")]
		public double HpGPlusNRateOffWarning
		{
			get;
			set;
		}

		/// <summary>
		/// Only the combined dose alarm and the on-thresholds are exposed this way. The
		/// off-thresholds and the per-channel values stay reachable only by their own names.
		/// </summary>
		double IGammaThresholds.Hp10DoseAlarmThreshold
		{
			get => HpGPlusNDoseAlarm;
			set => HpGPlusNDoseAlarm = value;
		}

		double IGammaThresholds.Hp10DoseRateAlarmThreshold
		{
			get => HpGPlusNRateOnAlarm;
			set => HpGPlusNRateOnAlarm = value;
		}

		double IGammaThresholds.Hp10DoseRateWarningThreshold
		{
			get => HpGPlusNRateOnWarning;
			set => HpGPlusNRateOnWarning = value;
		}

		#endregion

		#region Interface

	    /// <summary>
	    /// Shares storage with HpGPlusNDose, so writing through either one changes both.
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

	    /// <summary>
	    /// Forwards explicitly to the inherited members, so values set through the interface and
	    /// through the class are the same.
	    /// </summary>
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
}
