/*
 * Holds one imported activity issue-return prompt: a name, the prompt text, and two boolean flags.
 * It derives from DbEntity and implements IImportModel, like the other import entities. Its class
 * and property labels and descriptions come from LocalizedText resource keys rather than literal
 * text. EF Core's Index attribute puts a unique database index on Name.
 */
using System.ComponentModel.DataAnnotations.Schema;
using Microsoft.EntityFrameworkCore;
using QualaNor.DataIntegration.Attributes;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Resources;
using Sylenix.CS.Attributes;
using QualaNor.DataIntegration.DbModels.Abstractions;

namespace QualaNor.DataIntegration.DbModels;

/// <summary>
/// Because the index on Name is unique, saving a second row whose Name is already stored is
/// rejected by the database rather than added, so imports must match on Name to update an existing
/// prompt.
/// </summary>
[Display("ActivityIssueReturnPromptImportModel", typeof(LocalizedText))]
[ImportController("api/ActivityIssueReturnPrompt")]
[CollectionDisplay("ActivityIssueReturnPromptImportModels", typeof(LocalizedText))]
[Index(nameof(Name), IsUnique = true)]
public class ActivityIssueReturnPromptImportModel : DbEntity, IImportModel
{
	/// <remarks>
	/// The column is unique.
	/// </remarks>
	[Display("ActivityIssueReturnPromptImportModel_Name", typeof(LocalizedText))]
	[Description("IssueReturnPrompImportModel_Name_Description", typeof(LocalizedText))]
	public string Name { get; set; }

	/// <summary>
	/// The prompt
	/// </summary>
	[Display("ActivityIssueReturnPromptImportModel_Text", typeof(LocalizedText))]
	[Description("IssueReturnPrompImportModel_Text_Description", typeof(LocalizedText))]
	public string Text { get; set; }

	/// <summary>
	/// Is shown to all electronic issue
	/// </summary>
	[Display("ActivityIssueReturnPromptImportModel_IsShownToAllElectronicIssue", typeof(LocalizedText))]
	[Description("IssueReturnPrompImportModel_IsShownToAllElectronicIssue_Description", typeof(LocalizedText))]
	public bool IsShownToAllElectronicIssue { get; set; }

	/// <summary>
	/// Is Rwp file shown
	/// </summary>
	[Display("ActivityIssueReturnPromptImportModel_IsRwpFileShown", typeof(LocalizedText))]
	[Description("IssueReturnPrompImportModel_IsRwpFileShown_Description", typeof(LocalizedText))]
	public bool IsRwpFileShown { get; set; }
}
