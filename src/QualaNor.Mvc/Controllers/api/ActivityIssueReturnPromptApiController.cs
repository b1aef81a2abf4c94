/*
 * Maps api/ActivityIssueReturnPrompt/{action} to the import actions inherited from the generic
 * import base, typed for ActivityIssueReturnPromptImportModel rows that become
 * ActivityIssueReturnPrompt entities.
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

[Route("api/ActivityIssueReturnPrompt/[action]")]
public class ActivityIssueReturnPromptApiController : ImportApiController<ActivityIssueReturnPromptImportModel, ActivityIssueReturnPrompt>
{
    public ActivityIssueReturnPromptApiController(CoreDbContext db) : base(db)
    { }

    /// <summary>
    /// Returns a new importer on each call, built over this controller's database context and the
    /// options passed in by the caller.
    /// </summary>
    protected override EntityImporter<ActivityIssueReturnPromptImportModel, ActivityIssueReturnPrompt> GetImporter(ImportOptions importOptions)
    {
        return new ActivityIssueReturnPromptImporter(db, importOptions);
    }
}
