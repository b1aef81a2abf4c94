/*
 * Exposes the outbound sync queue in two paged forms: the raw entries, and per entity type totals
 * computed in the database, optionally narrowed to one type by the request filter. Outbound change
 * types are mapped onto the same added, modified and deleted counts as the inbound view.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;

using Microsoft.EntityFrameworkCore;

using QualaNor.Core;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.SyncQueueing.Models.Filters;

using Microsoft.AspNetCore.Mvc;

namespace QualaNor.Modules.SyncQueueing.Controllers;

public class SyncClientOutboundQueueController : ApiController<CoreDbContext, OutboundClientChangeEntry>
{
    public SyncClientOutboundQueueController(CoreDbContext dbContext) : base(dbContext)
    {
    }

    [HttpPost]
    public async Task<ApiResponse<PagingResponse<OutboundClientChangeEntry>>> GetFilteredOutboundClientChangeEntries(PagingRequest<OutboundClientChangeEntry, SyncClientOutboundQueueFilter> request, CancellationToken cancellationToken)
    {
        return await ApiResponseBuilder.Create(async () =>
        {
            return await this.BuildDbQuery(dbContext => dbContext.SyncClientOutboundQueue
                                 .Page(request))
                         .Subscribe<OutboundClientChangeEntry>()
                         .Execute(cancellationToken).ConfigureAwait(false);
        });
    }

    [HttpPost]
    public async Task<ApiResponse<PagingResponse<OutboundClientChangeEntryGroupViewModel>>> GetFilteredGroupedOutboundClientChangeEntries(PagingRequest<OutboundClientChangeEntry, SyncClientOutboundQueueGroupedFilter> request, CancellationToken cancellationToken)
    {
        return await ApiResponseBuilder.Create(async () =>
        {
            // The group query is paged with its own request carrying the connection id, skip, take
            // and order, so skip and take count groups rather than entries.
            var groupPagingRequest = new PagingRequest<OutboundClientChangeEntryGroupViewModel>
            {
                ConnectionId = request.ConnectionId,
                Skip = request.Skip,
                Take = request.Take,
                OrderBy = request.OrderBy
            };
            // A null filter, or one without a type name, leaves the whole queue in scope.
            var entityClrTypeFullName = request.Filter?.EntityClrTypeFullName;

            return await this.BuildDbQuery(dbContext =>
                    dbContext.SyncClientOutboundQueue.Where(m => string.IsNullOrEmpty(entityClrTypeFullName) || m.EntityClrTypeFullName == entityClrTypeFullName).GroupBy(entry => entry.EntityClrTypeFullName)
                             .Select(group => new OutboundClientChangeEntryGroupViewModel
                              {
                                  EntityClrTypeFullName = group.Key,
                                  AddedCount = group.Count(m => m.ChangeType == ChangeType.Insert),
                                  ModifiedCount = group.Count(m => m.ChangeType == ChangeType.Update),
                                  DeletedCount = group.Count(m => m.ChangeType == ChangeType.Delete)
                              }).Page(groupPagingRequest))
                         .Subscribe<OutboundClientChangeEntry>()
                         .Execute(cancellationToken).ConfigureAwait(false);
        });
    }
}

[JSViewModel]
public class OutboundClientChangeEntryGroupViewModel
{
    public string? EntityClrTypeFullName { get; set; }
    /// <summary>
    /// Short type name: the text after the last dot, or an empty string when the full name is null.
    /// </summary>
    public string EntityTypeName => EntityClrTypeFullName?.Split('.').LastOrDefault() ?? string.Empty;
    public int AddedCount { get; set; }
    public int ModifiedCount { get; set; }
    public int DeletedCount { get; set; }
}
