/*
 * Serves sensor imports at api/Sensor/{action}, converting SensorImportModel rows into Sensor
 * entities through actions inherited from the import base.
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

[Route("api/Sensor/[action]")]
public class SensorApiController : ImportApiController<SensorImportModel, Sensor>
{
    public SensorApiController(CoreDbContext db) : base(db)
    { }

    /// <summary>
    /// A new SensorImporter per call, built on the inherited context and the options passed in.
    /// </summary>
    protected override EntityImporter<SensorImportModel, Sensor> GetImporter(ImportOptions importOptions)
    {
        return new SensorImporter(db, importOptions);
    }
}
