/*
 * Holds the user-editable ADR1500 options for alarm behaviour and calibration. JSViewModel marks
 * the class for a JavaScript view model.
 */
using Sylenix.CS.Attributes;
using QualaNor.SensorTypes.Adr1500.Resources;
using QualaNor.SensorTypes.Attributes;
using System.CodeDom.Compiler;

namespace QualaNor.SensorTypes.Adr1500
{
	[JSViewModel]
	public class Adr1500Settings : SensorSettings
	{
		/// <summary>
		/// Stored as a plain int, so values outside 0–2 are not rejected here. The Units text only
		/// tells the user what each code means.
		/// </summary>
		[Units("0=Off, 1=Threshold, 2=STEL")]
		[Display(nameof(LocalizedText.AlarmType), typeof(LocalizedText))]
		public int AlarmType
		{
			get;
			set;
		}

		/// <summary>
		/// The unit is a literal string, not a resource key.
		/// </summary>
		[Units("μg/m3")]
		[Display(nameof(LocalizedText.AlarmLevel), typeof(LocalizedText))]
		public double AlarmLevel
		{
			get;
			set;
		}

		[Display(nameof(LocalizedText.CalibrationFactor), typeof(LocalizedText))]
		public double CalibrationFactor
		{
			get;
			set;
		}

		[Display(nameof(LocalizedText.RhCorrect), typeof(LocalizedText))]
		public bool RhCorrect
		{
			get;
			set;
		}
	}
}
