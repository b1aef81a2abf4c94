/*
 * Describes one beta-gamma issue/return record for import. It adds Hp10 and Hp07 dose readings to
 * the fields inherited from IssueReturnRecordImportModel, with a route string and LocalizedText
 * keys like the other import models.
 */
using Sylenix.CS.Attributes;
using QualaNor.DataIntegration.Attributes;
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.Resources;
using static QualaNor.DataIntegration.Resources.LocalizedText;

namespace QualaNor.DataIntegration.DbModels
{
    [Display(nameof(BetaGammaIssueReturnImportModel), typeof(LocalizedText))]
    [CollectionDisplay(nameof(BetaGammaIssueReturnImportModels), typeof(LocalizedText))]
    [ImportController("api/BetaGammaIssueReturn")]
    public class BetaGammaIssueReturnImportModel : IssueReturnRecordImportModel
	{
        /// <summary>
        /// Nullable, so a missing reading stays null instead of turning into 0.
        /// </summary>
        [Description( nameof( BetaGammaIssueReturnImportModel_Hp10_Description ), typeof( LocalizedText ) )]
        [Display(nameof(BetaGammaIssueReturnImportModel_Hp10), typeof(LocalizedText))]
        public double? Hp10 { get; set; }

		[Description( nameof( BetaGammaIssueReturnImportModel_Hp07_Description ), typeof( LocalizedText ) )]
		[Display(nameof(BetaGammaIssueReturnImportModel_Hp07), typeof(LocalizedText))]
		public double? Hp07 { get; set; }
	}
}
