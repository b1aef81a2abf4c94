/*
 * Exposes the inbound sync queue in two paged forms: the raw entries, and per entity type totals
 * of added, modified and deleted entries computed in the database. Both queries are subscribed to
 * the inbound entry type before they run.
 */
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;

using Microsoft.AspNetCore.Mvc;

using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Security;
using QualaNor.Modules.Paging;

namespace QualaNor.Modules.SyncQueueing.Controllers;

[Authorize]
public class SyncClientInboundQueueController : ApiController<CoreDbContext, InboundClientChangeEntry>
{
    public SyncClientInboundQueueController(CoreDbContext dbContext) : base(dbContext)
    {
    }

    public async Task<ApiResponse<PagingResponse<InboundClientChangeEntry>>> GetFilteredInboundClientChangeEntries(PagingRequest<InboundClientChangeEntry> request, CancellationToken cancellationToken)
    {
        return await ApiResponseBuilder.Create(async () =>
        {
            return await this.BuildDbQuery(dbContext => dbContext.SyncClientInboundQueue
                                 .Page(request))
                         .Subscribe<InboundClientChangeEntry>()
                         .Execute(cancellationToken).ConfigureAwait(false);
        });
    }

    public async Task<ApiResponse<PagingResponse<InboundClientChangeEntryGroupViewModel>>> GetFilteredGroupedInboundClientChangeEntries(PagingRequest<InboundClientChangeEntry> request, CancellationToken cancellationToken)
    {
        return await ApiResponseBuilder.Create(async () =>
        {
            // Paging must target the group view model, so a new request copies connection id,
            // skip, take and order from the incoming one; skip and take therefore count groups,
            // e.g. Skip 20 and Take 10 return groups 21 to 30.
            var groupPagingRequest = new PagingRequest<InboundClientChangeEntryGroupViewModel>
            {
                ConnectionId = request.ConnectionId,
                Skip = request.Skip,
                Take = request.Take,
                OrderBy = request.OrderBy
            };

            return await this.BuildDbQuery(dbContext =>
                    dbContext.SyncClientInboundQueue.GroupBy(entry => entry.EntityClrTypeFullName)
                             .Select(group => new InboundClientChangeEntryGroupViewModel
                              {
                                  EntityClrTypeFullName = group.Key,
                                  AddedCount = group.Count(m => m.ChangeType == SyncChangeType.Added),
                                  ModifiedCount = group.Count(m => m.ChangeType == SyncChangeType.Modified),
                                  DeletedCount = group.Count(m => m.ChangeType == SyncChangeType.Deleted)
                              }).Page(groupPagingRequest))
                         .Subscribe<InboundClientChangeEntry>()
                         .Execute(cancellationToken).ConfigureAwait(false);
        });
    }
}

/// <summary>
/// Per entity type totals returned by the grouped inbound query.
/// </summary>
[JSViewModel]
public class InboundClientChangeEntryGroupViewModel
{
    public string? EntityClrTypeFullName { get; set; }
    /// <summary>
    /// Text after the last dot of the full name, so "A.B.Order" gives "Order"; a null name gives an
    /// empty string.
    /// </summary>
    public string EntityTypeName => EntityClrTypeFullName?.Split('.').LastOrDefault() ?? string.Empty;
    public int AddedCount { get; set; }
    public int ModifiedCount { get; set; }
    public int DeletedCount { get; set; }
}
