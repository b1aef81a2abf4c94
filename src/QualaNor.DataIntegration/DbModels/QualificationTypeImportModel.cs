/*
 * Describes one imported qualification type: a code, a display name, an optional expiry period in
 * months, and a flag for whether every issue requires it. Like the other import entities, it
 * derives from DbEntity, implements IImportModel and takes its labels from LocalizedText resource
 * keys.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using QualaNor.DataIntegration.Attributes;
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Resources;

namespace QualaNor.DataIntegration.DbModels;

/// <summary>
/// The unique index is on Code, not Name, so two rows may share a Name but never a Code.
/// ExpirationPeriodInMonths is nullable, so a null period stays distinct from 0.
/// </summary>
[Display("QualificationTypeImportModel", typeof(LocalizedText))]
[ImportController("api/QualificationType")]
[CollectionDisplay("QualificationTypeImportModels", typeof(LocalizedText))]
[Index(nameof(Code), IsUnique = true)]
public class QualificationTypeImportModel : DbEntity, IImportModel
{
	/// <summary>
	/// Code
	/// </summary>
	[Description("QualificationTypeImportModel_Code_Description", typeof(LocalizedText))]
	[Display("QualificationTypeImportModel_Code", typeof(LocalizedText))]
	public string Code { get; set; }

	/// <summary>
	/// Name
	/// </summary>
	[Description("QualificationTypeImportModel_Name_Description", typeof(LocalizedText))]
	[Display("QualificationTypeImportModel_Name", typeof(LocalizedText))]
	public string Name { get; set; }

	/// <summary>
	/// Expiration period in months
	/// </summary>
	[Description("QualificationTypeImportModel_ExpirationPeriodInMonths_Description", typeof(LocalizedText))]
	[Display("QualificationTypeImportModel_ExpirationPeriodInMonths", typeof(LocalizedText))]
	public int? ExpirationPeriodInMonths { get; set; }

	/// <summary>
	/// Is required for all issue
	/// </summary>
	[Description("QualificationTypeImportModel_IsRequiredForAllIssue_Description", typeof(LocalizedText))]
	[Display("QualificationTypeImportModel_IsRequiredForAllIssue", typeof(LocalizedText))]
	public bool IsRequiredForAllIssue { get; set; }
}
