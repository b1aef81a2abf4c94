/*
 * Adds two nullable readings, HpG and HpN, to the fields inherited from
 * IssueReturnRecordImportModel. A null reading is kept distinct from 0.
 */
using Sylenix.CS.Attributes;
using QualaNor.DataIntegration.Attributes;
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Resources;

namespace QualaNor.DataIntegration.DbModels;

[Display("NeutronIssueReturnImportModel", typeof(LocalizedText))]
[CollectionDisplay("NeutronIssueReturnImportModels", typeof(LocalizedText))]
[ImportController("api/NeutronIssueReturn")]
public class NeutronIssueReturnImportModel : IssueReturnRecordImportModel
{
	/// <summary>
	/// Does no initialisation of its own, so HpG and HpN start as null until a value is assigned.
	/// </summary>
	public NeutronIssueReturnImportModel() { }

	/// <summary>
	/// HP (g)
	/// </summary>
	[Description("NeutronIssueReturnImportModel_HpG_Description", typeof(LocalizedText))]
	[Display("NeutronIssueReturnImportModel_HpG", typeof(LocalizedText))]
	public double? HpG { get; set; }

	/// <summary>
	/// HP (n)
	/// </summary>
	[Description("NeutronIssueReturnImportModel_HpN_Description", typeof(LocalizedText))]
	[Display("NeutronIssueReturnImportModel_HpN", typeof(LocalizedText))]
	public double? HpN { get; set; }
}
