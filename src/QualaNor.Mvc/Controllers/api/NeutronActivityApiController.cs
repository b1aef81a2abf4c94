/*
 * Exposes imports at api/NeutronActivity/{action}, where NeutronActivityImportModel rows become
 * Activity entities, the same entity type the BetaGamma activity controller fills.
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

[Route("api/NeutronActivity/[action]")]
public class NeutronActivityApiController : ImportApiController<NeutronActivityImportModel, Activity>
{
    public NeutronActivityApiController(CoreDbContext db) : base(db)
    { }

    /// <summary>
    /// Creates a new NeutronActivityImporter per call over the inherited context and the supplied
    /// options.
    /// </summary>
    protected override EntityImporter<NeutronActivityImportModel, Activity> GetImporter(ImportOptions importOptions)
    {
        return new NeutronActivityImporter(db, importOptions);
    }
}
