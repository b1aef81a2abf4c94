/*
 * Imports users at api/User/{action} from UserImportModel rows. Unlike the other import
 * controllers, it takes an IUserHashService from dependency injection and passes it on to the
 * importer.
 */
using QualaNor.Core.Security.HashingService;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Import.Importers;
using QualaNor.Core.Import.Importers.Abstractions;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Options;
using QualaNor.Mvc.Controllers.api.Abstractions;

using Microsoft.AspNetCore.Mvc;

namespace QualaNor.Mvc.Controllers.api;

[Route("api/User/[action]")]
public class UserApiController : ImportApiController<UserImportModel, User>
{
    private readonly IUserHashService userHashService;

    public UserApiController(CoreDbContext db, IUserHashService userHashService) : base(db)
    {
        this.userHashService = userHashService;
    }

    /// <summary>
    /// Each importer receives the context, the caller's options and the same injected hash service
    /// instance.
    /// </summary>
    protected override EntityImporter<UserImportModel, User> GetImporter(ImportOptions importOptions)
    {
        return new UserImporter(db, importOptions, userHashService);
    }
}
