/*
 * Serves imports at api/BetaGammaActivity/{action}, turning BetaGammaActivityImportModel rows into
 * Activity entities. The Neutron activity controller targets the same entity type through its own
 * model and importer.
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

[Route("api/BetaGammaActivity/[action]")]
public class BetaGammaActivityApiController : ImportApiController<BetaGammaActivityImportModel, Activity>
{
    public BetaGammaActivityApiController(CoreDbContext db) : base(db)
    { }

    /// <summary>
    /// Each call creates a separate importer tied to the inherited context and the given options.
    /// </summary>
    protected override EntityImporter<BetaGammaActivityImportModel, Activity> GetImporter(ImportOptions importOptions)
    {
        return new BetaGammaActivityImporter(db, importOptions);
    }
}
