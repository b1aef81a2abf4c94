/*
 * Imports departments. The stored department is found by code, or by name within the named
 * company, and its company, name and code are then set from the import.
 */
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.Core.Resources;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;

namespace QualaNor.Core.Import.Importers;

/// <summary>
/// Departments are matched by Code, or by Name within their company when the import has no code.
/// </summary>
public class DepartmentImporter : EntityImporter<DepartmentImportModel, Department>
{
    public DepartmentImporter( CoreDbContext dbContext, ImportOptions importOptions ) : base( dbContext, importOptions )
    {
    }

    protected override Department GetExistingDbEntity( DepartmentImportModel import )
    {
        // The company is looked up before the branch, although only the name match uses it.
        var company = FindCompany( import.CompanyName );
        var value = string.IsNullOrEmpty( import.Code ) ? import.Name : import.Code;
        // A code match spans all companies, whereas a name match is limited to the imported
        // company.
        var departments = string.IsNullOrEmpty( import.Code )
            ? db.Departments.Where( m => m.Name == import.Name && m.CompanyId == company.ID )
            : db.Departments.Where( m => m.Code == import.Code );

        // The message lists the names of the departments found, at most the two fetched, followed
        // by the matched value.
        return departments.Take( 2 ).ToArray().ThrowIfMoreThanOne( found => string.Format( LocalizedText.DepartmentImporter_Exception_MultipleDepartmentsWithSameValue, string.Join( ", ", found.Select( m => m.Name ) ), value ) ).FirstOrDefault();
    }

    protected override void UpdateEntity( Department dbEntity, DepartmentImportModel import )
    {
        // When FindCompany gives null, ?. clears CompanyId instead of failing.
        dbEntity.CompanyId = FindCompany( import.CompanyName )?.ID;
        dbEntity.Name      = import.Name;
        dbEntity.Code      = import.Code;
    }
}
