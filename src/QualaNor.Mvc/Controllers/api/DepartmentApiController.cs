/*
 * Imports at api/Department/{action} convert DepartmentImportModel rows into Department entities
 * through actions inherited from the generic import base.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Import.Importers;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;
using QualaNor.Mvc.Controllers.api.Abstractions;

using Microsoft.AspNetCore.Mvc;

namespace QualaNor.Mvc.Controllers.api;

[Route("api/Department/[action]")]
public class DepartmentApiController : ImportApiController<DepartmentImportModel, Department>
{
    public DepartmentApiController(CoreDbContext db) : base(db)
    { }

    /// <summary>
    /// Supplies a fresh importer bound to the controller's db context and the given import options.
    /// </summary>
    protected override EntityImporter<DepartmentImportModel, Department> GetImporter(ImportOptions importOptions)
    {
        return new DepartmentImporter(db, importOptions);
    }
}
