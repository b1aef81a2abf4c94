/*
 * Serves a paged, untracked list of host changes pending for one sync client, whose id comes from
 * the request filter; the query is subscribed to the client and both host change entry types
 * before it runs.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;

using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Sync.Extensions;
using QualaNor.Modules.SyncQueueing.Models.Filters;

namespace QualaNor.Modules.SyncQueueing.Controllers;

public class PendingChangesController : Controller
{
    [HttpPost]
    public async Task<ApiResponse<PagingResponse<SyncChangeEntryBase>>> GetPendingHostChanges(PagingRequest<SyncChangeEntryBase, SyncChangeEntryBaseIndexFilter> request, CancellationToken cancellationToken)
    {
        return await ApiResponseBuilder.Create(async () =>
        {
            // Without a filter the client id passed on is null; paging is applied inside the
            // database query.
            return await this.BuildDbQuery(dbContext => dbContext.GetPendingHostChangesForClient(request.Filter?.SyncClientId).AsNoTracking().Page(request))
                         .Subscribe<SyncClient>()
                         .Subscribe<HostFullSyncChangeEntry>()
                         .Subscribe<HostChangeEntry>()
                         .Execute(cancellationToken).ConfigureAwait(false);
        });
    }
}
