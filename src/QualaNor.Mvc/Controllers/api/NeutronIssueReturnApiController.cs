/*
 * Routes api/NeutronIssueReturn/{action} to inherited import actions that turn
 * NeutronIssueReturnImportModel rows into IssueReturnRecord entities, alongside the BetaGamma
 * variant.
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

[Route("api/NeutronIssueReturn/[action]")]
public class NeutronIssueReturnApiController : ImportApiController<NeutronIssueReturnImportModel, IssueReturnRecord>
{
    public NeutronIssueReturnApiController(CoreDbContext db) : base(db)
    { }

    /// <summary>
    /// Each call builds its own importer from this controller's db context and the caller's import
    /// options.
    /// </summary>
    protected override EntityImporter<NeutronIssueReturnImportModel, IssueReturnRecord> GetImporter(ImportOptions importOptions)
    {
        return new NeutronIssueReturnImporter(db, importOptions);
    }
}
