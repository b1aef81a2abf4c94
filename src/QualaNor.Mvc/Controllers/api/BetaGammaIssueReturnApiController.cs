/*
 * Handles imports at api/BetaGammaIssueReturn/{action} that turn BetaGammaIssueReturnImportModel
 * rows into IssueReturnRecord entities, the entity type that the issue/return export reads.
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

[Route("api/BetaGammaIssueReturn/[action]")]
public class BetaGammaIssueReturnApiController : ImportApiController<BetaGammaIssueReturnImportModel, IssueReturnRecord>
{
    public BetaGammaIssueReturnApiController(CoreDbContext db) : base(db)
    { }

    /// <summary>
    /// The importer is created per call from the inherited db context and the supplied import
    /// options.
    /// </summary>
    protected override EntityImporter<BetaGammaIssueReturnImportModel, IssueReturnRecord> GetImporter(ImportOptions importOptions)
    {
        return new BetaGammaIssueReturnImporter(db, importOptions);
    }
}
