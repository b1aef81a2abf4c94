/*
 * Defines the record for one ADR1500 reading as plain settable double properties. Each property
 * carries attributes that give its display label and unit. Labels mostly come from this sensor's
 * own LocalizedText resources. Unit keys and a few labels come from the shared SensorTypes
 * resources instead.
 */
using Sylenix.CS.Attributes;
using QualaNor.Providers;
using QualaNor.SensorTypes.Adr1500.Resources;
using QualaNor.SensorTypes.Attributes;
using QualaNor.SensorTypes.Units;

namespace QualaNor.SensorTypes.Adr1500
{
	public class Adr1500Measurement : Measurement
	{
		/// <summary>
		/// The Units key is looked up in the shared SensorTypes resources, while the label uses
		/// this sensor's resources, so each key must exist in its own resource file.
		/// </summary>
		[Units("Unit_Concentration", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[Display(nameof(LocalizedText.Concentration), typeof(LocalizedText))]
		public double Concentration
		{
			get;
			set;
		}

		/// <summary>
		/// Both the unit and the label come from the shared resources, because this sensor's
		/// LocalizedText has no BatteryVoltage entry.
		/// </summary>
		[Units("Unit_Volts", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[Display(nameof(QualaNor.SensorTypes.Resources.LocalizedText.BatteryVoltage), typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		public double BatteryVoltage
		{
			get;
			set;
		}

		/// <summary>
		/// No Units attribute, so this value is shown without a unit.
		/// </summary>
		[Display(nameof(LocalizedText.CalibrationFactor), typeof(LocalizedText))]
		public double CalibrationFactor
		{
			get;
			set;
		}

		[Units("Unit_FlowRate", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[Display(nameof(LocalizedText.FlowRate), typeof(LocalizedText))]
		public double FlowRate
		{
			get;
			set;
		}

		[Units("Unit_Pressure", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[Display(nameof(LocalizedText.Pressure), typeof(LocalizedText))]
		public double Pressure
		{
			get;
			set;
		}

		[Units("Unit_Volts", typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		[Display(nameof(LocalizedText.PumpVoltage), typeof(LocalizedText))]
		public double PumpVoltage
		{
			get;
			set;
		}

		/// <summary>
		/// The unit is the literal text "%" rather than a resource key.
		/// </summary>
		[Units("%")]
		[Display(nameof(LocalizedText.RelativeHumidity), typeof(LocalizedText))]
		public double RelativeHumidity
		{
			get;
			set;
		}

		[Display(nameof(LocalizedText.ScatteringCoefficient), typeof(LocalizedText))]
		public double ScatteringCoefficient
		{
			get;
			set;
		}

		/// <summary>
		/// UnitType names a unit class in place of a fixed unit string.
		/// </summary>
		[UnitType(typeof(Temperature))]
		[Display(nameof(QualaNor.SensorTypes.Resources.LocalizedText.Temperature), typeof(QualaNor.SensorTypes.Resources.LocalizedText))]
		public double Temperature
		{
			get;
			set;
		}
	}
}
