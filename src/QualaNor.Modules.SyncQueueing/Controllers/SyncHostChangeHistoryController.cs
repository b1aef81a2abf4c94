/*
 * Serves a POST endpoint that pages the host change history through the request's filter and
 * returns each entry paired with the sync client it came from.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.SyncQueueing.Models.Filters;

namespace QualaNor.Modules.SyncQueueing.Controllers;

/// <summary>
/// Row shape for the index: the change entry plus its originating client, which may be null.
/// </summary>
[JSViewModel]
public class HostChangeEntryIndexRowViewModel {
    public HostChangeEntry HostChangeEntry { get; set; }
    public SyncClient? SyncClientOriginator { get; set; }
}

public class SyncHostChangeHistoryController : ApiController<CoreDbContext, HostChangeEntry> {
    public SyncHostChangeHistoryController(CoreDbContext dbContext) : base(dbContext) {}

    [ HttpPost ]
    public Task<ApiResponse<PagingResponse<HostChangeEntryIndexRowViewModel>>> GetFilteredHostChangeEntries(PagingRequest<HostChangeEntry, SyncHostChangeHistoryFilter> request, CancellationToken cancellationToken) {
        return ApiResponseBuilder.Create<PagingResponse<HostChangeEntryIndexRowViewModel>>(async () => {
            // Page applies the request's filter and paging before the projection, so only the
            // selected page of entries is mapped into rows.
            return await this.BuildDbQuery(dbContext => dbContext.SyncHostChangeHistory.Page(request).Select(m => new HostChangeEntryIndexRowViewModel {
                HostChangeEntry = m,
                SyncClientOriginator = m.SyncClientOriginator
            })).Subscribe<HostChangeEntry>().Execute(cancellationToken).ConfigureAwait(false);
        });
    }
}
