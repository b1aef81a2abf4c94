/*
 * Describes one department record for import: the name of its company, its own name and a code.
 * The EF Core index makes Code unique on its own, so two departments cannot share a code even when
 * they belong to different companies.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using QualaNor.DataIntegration.Attributes;
using QualaNor.DataIntegration.DbModels.Abstractions;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Resources;
using static QualaNor.DataIntegration.Resources.LocalizedText;

namespace QualaNor.DataIntegration.DbModels
{
    [Display(nameof(DepartmentImportModel), typeof(LocalizedText))]
    [ImportController( "api/Department" )]
    [CollectionDisplay(nameof(DepartmentImportModels), typeof(LocalizedText))]
    [Index(nameof(Code), IsUnique = true)]
    public class DepartmentImportModel : DbEntity, IImportModel
	{
		/// <summary>
		/// The company is referenced by its name as a string, not by a key. Nothing in this class
		/// checks the name against CompanyImportModel rows.
		/// </summary>
		[Display( nameof( DepartmentImportModel_CompanyName ), typeof( LocalizedText ) )]
		[Description(nameof(DepartmentImportModel_CompanyName_Description), typeof(LocalizedText))]
		public string CompanyName { get; set; }

		[Display( nameof( DepartmentImportModel_Name ), typeof( LocalizedText ) )]
		[Description(nameof(DepartmentImportModel_Name_Description), typeof(LocalizedText))]
		public string Name { get; set; }

		[Display( nameof( DepartmentImportModel_Code ), typeof( LocalizedText ) )]
		[Description(nameof(DepartmentImportModel_Code_Description), typeof(LocalizedText))]
		public string Code { get; set; }
	}
}
