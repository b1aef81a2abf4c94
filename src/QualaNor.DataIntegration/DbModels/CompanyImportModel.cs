/*
 * Describes one company record for import: a name, a contact person, an email address, a telephone
 * number, a web address and a code, all held as plain strings. It derives from DbEntity and is
 * marked as an IImportModel.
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
    [Display(nameof(CompanyImportModel), typeof(LocalizedText))]
    [ImportController( "api/Company" )]
    [CollectionDisplay(nameof(CompanyImportModels), typeof(LocalizedText))]
    [Index(nameof(Code), nameof(Name), IsUnique = true)]
    public class CompanyImportModel : DbEntity, IImportModel
	{
		[Display( nameof( CompanyImportModel_Name ), typeof( LocalizedText ) )]
		[Description(nameof(CompanyImportModel_Name_Description), typeof(LocalizedText))]
		public string Name { get; set; }

		[Display( nameof( CompanyImportModel_ContactName ), typeof( LocalizedText ) )]
		[Description(nameof(CompanyImportModel_ContactName_Description), typeof(LocalizedText))]
		public string ContactName { get; set; }

		[Display( nameof( CompanyImportModel_EmailAddress ), typeof( LocalizedText ) )]
		[Description(nameof(CompanyImportModel_EmailAddress_Description), typeof(LocalizedText))]
		public string EmailAddress { get; set; }

		[Display( nameof( CompanyImportModel_Telephone ), typeof( LocalizedText ) )]
		[Description(nameof(CompanyImportModel_Telephone_Description), typeof(LocalizedText))]
		public string Telephone { get; set; }

		[Display( nameof( CompanyImportModel_Url ), typeof( LocalizedText ) )]
		[Description(nameof(CompanyImportModel_Url_Description), typeof(LocalizedText))]
		public string Url { get; set; }

		/// <summary>
		/// Code alone may repeat across companies. Only the pair with Name has to be unique.
		/// </summary>
		[Display( nameof( CompanyImportModel_Code ), typeof( LocalizedText ) )]
		[Description(nameof(CompanyImportModel_Code_Description), typeof(LocalizedText))]
		public string Code { get; set; }
	}
}
