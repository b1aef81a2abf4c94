/*
 * Exposes company imports at api/Company/{action}. This class only chooses how CompanyImportModel
 * rows become Company entities; the actions themselves are inherited.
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

[Route("api/Company/[action]")]
public class CompanyApiController : ImportApiController<CompanyImportModel, Company>
{
    public CompanyApiController(CoreDbContext db) : base(db)
    { }

    /// <summary>
    /// Builds a new CompanyImporter per call, sharing this controller's context and the caller's
    /// options.
    /// </summary>
    protected override EntityImporter<CompanyImportModel, Company> GetImporter(ImportOptions importOptions)
    {
        return new CompanyImporter(db, importOptions);
    }
}
