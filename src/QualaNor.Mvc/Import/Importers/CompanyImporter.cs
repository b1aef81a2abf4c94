/*
 * Imports companies. The stored company is looked up by code, or by name when the code is empty,
 * and its contact fields are then overwritten from the import.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;

namespace QualaNor.Core.Import.Importers;

/// <summary>
/// Companies are matched by Code, or by Name when the import has no code.
/// </summary>
public class CompanyImporter : EntityImporter<CompanyImportModel, Company>
{
    public CompanyImporter( CoreDbContext dbContext, ImportOptions importOptions ) : base( dbContext, importOptions )
    {
    }

    protected override Company GetExistingDbEntity( CompanyImportModel import )
    {
        // This value only feeds the error message, naming whichever field was matched.
        var value = string.IsNullOrEmpty( import.Code ) ? import.Name : import.Code;
        var companies = string.IsNullOrEmpty( import.Code )
            ? db.Companies.Where( m => m.Name == import.Name )
            : db.Companies.Where( m => m.Code == import.Code );

        // Two rows are enough for ThrowIfMoreThanOne to see a duplicate without reading them all.
        // With no match, FirstOrDefault gives null.
        return companies.Take( 2 ).ToArray().ThrowIfMoreThanOne( string.Format( LocalizedText.CompanyImporter_Exception_MultipleCompanyiesWithSameValue, value ) ).FirstOrDefault();
    }

    protected override void UpdateEntity( Company dbEntity, CompanyImportModel import )
    {
        dbEntity.Name         = import.Name;
        dbEntity.ContactName  = import.ContactName;
        dbEntity.EmailAddress = import.EmailAddress;
        dbEntity.Telephone    = import.Telephone;
        dbEntity.Url          = import.Url;
        // A company matched by name, because the import had no code, gets that empty code written
        // over its stored one.
        dbEntity.Code         = import.Code;
    }
}
