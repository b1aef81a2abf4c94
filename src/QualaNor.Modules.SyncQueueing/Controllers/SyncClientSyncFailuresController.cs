/*
 * Serves sync entry failure records to callers holding the sync client update permission. A
 * single-record read marks the record as read, and a paged, filtered listing wraps each failure in
 * a row view model. Both endpoints build their responses through ApiResponseBuilder. Subscribe
 * calls attach the failure's sync entry and sync client to each response.
 */
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core;
using QualaNor.Core.Database;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.SyncQueueing.Models.Filters;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using QualaNor.Core.DbModels;
using QualaNor.Core.Security;

namespace QualaNor.Modules.SyncQueueing.Controllers;

[Authorize(Acl.SyncClientUpdateActionId)]
public class SyncClientSyncFailuresController : ApiController<CoreDbContext, SyncEntryFailure>
{
    public SyncClientSyncFailuresController(CoreDbContext dbContext) : base(dbContext)
    {
    }

    /// <summary>
    /// Loads the failure for the given id, then sets IsRead and saves before returning it. Every
    /// successful read therefore changes the stored record as well as returning it.
    /// </summary>
    public ApiResponse<SyncEntryFailure> Get(int? id)
    {
        return ApiResponseBuilder.CreateSingle(async () =>
        {
            var entry = await GetQueryableSingle(dbContext => dbContext.SyncEntryFailures, id).ConfigureAwait(false);
            // The save finishes inside the delegate, so the returned entry already carries IsRead
            // set to true.
            await entry.UpdateAndSave(e => e.IsRead = true).ConfigureAwait(false);
            return entry;
        }).Subscribe(entry => entry, entry => entry.SyncEntry)
          .Subscribe(entry => entry.SyncClient).Build();
    }

    /// <summary>
    /// Paging and filtering both come from request through Page(request). The cancellation token
    /// reaches only the query's Execute call.
    /// </summary>
    public async Task<ApiResponse<PagingResponse<SyncEntryFailureIndexRowViewModel>>> GetFilteredSyncErrors(PagingRequest<SyncEntryFailure, SyncClientOutboundQueueFailureFilter> request,
        CancellationToken cancellationToken)
    {
        // The database query runs inside the builder delegate. Transform then maps each page entry
        // to one row view model, keeping the paging data.
        return await ApiResponseBuilder.Create(async () =>
                                   await this.BuildDbQuery(dbContext => dbContext.SyncEntryFailures
                                                                          .Page(request))
                                             .Subscribe<SyncEntryFailure>()
                                             .Subscribe(syncEntryFailure => syncEntryFailure.SyncClient)
                                             .Subscribe(syncEntryFailure => syncEntryFailure.SyncEntry)
                                             .Execute(cancellationToken).ConfigureAwait(false))
                                       .Transform(response => response.Transform(entry => new SyncEntryFailureIndexRowViewModel
                                        {
                                            SyncEntryFailure = entry
                                        }))
                                       .Build();
    }
}

[JSViewModel]
public class SyncEntryFailureIndexRowViewModel
{
    /// <summary>
    /// The null! initializer leaves this property for the creator to set. GetFilteredSyncErrors
    /// sets it for each row.
    /// </summary>
    public SyncEntryFailure SyncEntryFailure { get; set; } = null!;
}

[JSViewModel]
public class SyncEntryFailureOverviewViewModel
{
    public SyncEntryFailure SyncEntryFailure { get; set; } = null!;
}
