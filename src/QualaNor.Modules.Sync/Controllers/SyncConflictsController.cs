/*
 * Serves sync conflicts over the API. Its one action pages the SyncConflicts set using the posted
 * paging request and filter, then returns the result wrapped in an ApiResponse.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Sync.Models.Filters;

namespace QualaNor.Modules.Sync.Controllers;

/// <summary>
/// Lists sync conflicts; GetOne, GetMany and Remove come from the base controller.
/// </summary>
public class SyncConflictsController : ApiController<CoreDbContext, SyncConflict>
{
    /// <summary>
    /// The context is handed to the base controller, which uses it for the inherited actions.
    /// </summary>
    public SyncConflictsController(CoreDbContext dbContext) : base(dbContext)
    {
    }

    [HttpPost]
    public Task<ApiResponse<PagingResponse<SyncConflict>>> GetFilteredSyncConflicts(
        PagingRequest<SyncConflict, SyncConflictIndexFilter> request,
        CancellationToken cancellationToken)
    {
        // The paging query runs inside ApiResponseBuilder.Create, and the request's cancellation
        // token is passed on to Execute.
        return ApiResponseBuilder.Create(async () =>
            await this.BuildDbQuery(dbContext => dbContext.SyncConflicts.Page(request))
                .Subscribe<SyncConflict>()
                .Execute(cancellationToken)
                .ConfigureAwait(false));
    }
}
