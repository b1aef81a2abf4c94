/*
 * Describes one beta-gamma activity record for import. It takes the shared activity fields from
 * ActivityImportModel and adds dose and dose-rate limits for the Hp10 and Hp07 quantities, plus a
 * telemetry switch. The class attributes tie it to the "api/BetaGammaActivity" route string and to
 * LocalizedText keys for its singular and collection names. Each property carries keys for its own
 * label and description.
 */
using Sylenix.CS.Attributes;
using QualaNor.DataIntegration.Attributes;
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.Resources;
using static QualaNor.DataIntegration.Resources.LocalizedText;

namespace QualaNor.DataIntegration.DbModels
{
	[ImportController( "api/BetaGammaActivity" )]
	[Display(nameof(BetaGammaActivityImportModel), typeof(LocalizedText))]
	[CollectionDisplay(nameof(BetaGammaActivityImportModels), typeof(LocalizedText))]
	public class BetaGammaActivityImportModel : ActivityImportModel
	{
		/// <summary>
		/// Each quantity has three thresholds: a dose alarm, a dose-rate warning and a dose-rate
		/// alarm. They are non-nullable doubles, so a threshold left unset reads as 0 and cannot be
		/// told apart from one set to 0 on purpose.
		/// </summary>
		[Display( nameof( BetaGammaActivityImportModel_Hp10DoseAlarmThreshold ), typeof( LocalizedText ) )]
		[Description(nameof(BetaGammaActivityImportModel_Hp10DoseAlarmThreshold_Description), typeof(LocalizedText))]
		public double Hp10DoseAlarmThreshold { get; set; }

		[Display( nameof( BetaGammaActivityImportModel_Hp10DoseRateWarningThreshold ), typeof( LocalizedText ) )]
		[Description(nameof(BetaGammaActivityImportModel_Hp10DoseRateWarningThreshold_Description), typeof(LocalizedText))]
		public double Hp10DoseRateWarningThreshold { get; set; }

		[Display( nameof( BetaGammaActivityImportModel_Hp10DoseRateAlarmThreshold ), typeof( LocalizedText ) )]
		[Description(nameof(BetaGammaActivityImportModel_Hp10DoseRateAlarmThreshold_Description), typeof(LocalizedText))]
		public double Hp10DoseRateAlarmThreshold { get; set; }

		[Display( nameof( BetaGammaActivityImportModel_Hp07DoseAlarmThreshold ), typeof( LocalizedText ) )]
		[Description(nameof(BetaGammaActivityImportModel_Hp07DoseAlarmThreshold_Description), typeof(LocalizedText))]
		public double Hp07DoseAlarmThreshold { get; set; }

		[Display( nameof( BetaGammaActivityImportModel_Hp07DoseRateWarningThreshold ), typeof( LocalizedText ) )]
		[Description(nameof(BetaGammaActivityImportModel_Hp07DoseRateWarningThreshold_Description), typeof(LocalizedText))]
		public double Hp07DoseRateWarningThreshold { get; set; }

		[Display( nameof( BetaGammaActivityImportModel_Hp07DoseRateAlarmThreshold ), typeof( LocalizedText ) )]
		[Description(nameof(BetaGammaActivityImportModel_Hp07DoseRateAlarmThreshold_Description), typeof(LocalizedText))]
		public double Hp07DoseRateAlarmThreshold { get; set; }

		/// <summary>
		/// Non-nullable, so an unset flag reads as false.
		/// </summary>
		[Display( nameof( BetaGammaActivityImportModel_IsTelemetryEnabled ), typeof( LocalizedText ) )]
		[Description(nameof(BetaGammaActivityImportModel_IsTelemetryEnabled_Description), typeof(LocalizedText))]
		public bool IsTelemetryEnabled { get; set; }
	}
}
