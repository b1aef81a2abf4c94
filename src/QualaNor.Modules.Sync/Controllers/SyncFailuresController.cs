/*
 * Serves sync-failure data through POST endpoints wrapped by ApiResponseBuilder. It offers a paged
 * list of failures, each joined with its occurrence, client and both sides' entry entities, and a
 * single failure's overview by id. It also builds Select2-style options for entity types: the
 * paged failures are grouped by CLR type full name and counted per group. A single option can be
 * rebuilt from its id alone without a count. Both option paths go through the private label
 * builder at the end.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Mvc;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Modules.Sync.Models.Filters;

namespace QualaNor.Modules.Sync.Controllers;

public class SyncFailuresController : ApiController<CoreDbContext, SyncFailure>
{
    public SyncFailuresController(CoreDbContext dbContext) : base(dbContext)
    {
    }

    [HttpPost]
    public virtual Task<ApiResponse<Select2QueryResponse>> GetEntityTypeOptions(PagingRequest<SyncFailure, SyncFailureIndexFilter> request,
        CancellationToken      cancellationToken)
    {
        return ApiResponseBuilder.Create<Select2QueryResponse>(async () =>
        {
            var entityClrTypesResponse = await this.db.SyncFailures
                .Page(request)
                .Select(m => m.EntityClrTypeFullName).GroupBy(m => m)
                .Select(m => new EntityClrTypeGroup
                {
                    EntityClrTypeFullName = m.Key,
                    Count = m.Count()
                })
                .Execute(cancellationToken).ConfigureAwait(false);

            // more compares the reported total with the rows consumed so far, e.g. total 25, Skip
            // 10, Take 10 gives 25 > 20, so more is true.
            return new Select2QueryResponse
            {
                more = entityClrTypesResponse.TotalResultsCount >
                       request.Skip + request.Take,
                results = entityClrTypesResponse.Items.Select(m =>
                    this.GetEntityTypeOption(m))
            };
        });
    }


    [HttpPost]
    public ApiResponse GetEntityTypeOption(string id)
    {
        // The id is taken as a full CLR type name, and Count stays null, so the returned option
        // text has no count suffix.
        return ApiResponseBuilder.Create<Select2Option>(() =>
        {
            var group = new EntityClrTypeGroup
            {
                EntityClrTypeFullName = id
            };

            return this.GetEntityTypeOption(group);
        });
    }

    private class EntityClrTypeGroup
    {
        public string EntityClrTypeFullName { get; set; }
        /// <summary>
        /// Null means no count is known, and the label is then shown bare.
        /// </summary>
        public int?   Count                 { get; set; }
    }

    [HttpPost]
    public Task<ApiResponse<PagingResponse<SyncFailureIndexRowViewModel>>> GetFilteredSyncFailures(
        PagingRequest<SyncFailure, SyncFailureIndexFilter> request,
        CancellationToken                                  cancellationToken)
    {
        return ApiResponseBuilder.Create<PagingResponse<SyncFailureIndexRowViewModel>>(async () =>
        {
            // The null checks keep ClientEntity or HostEntity null when that side of the entry
            // pair has no entry, instead of following a missing reference.
            return await this.BuildDbQuery(dbContext => dbContext.SyncFailures
                    .Page(request)
                    .Select(m => new SyncFailureIndexRowViewModel
                    {
                        SyncFailure   = m,
                        SyncOccurrence = m.SyncOccurrence,
                        SyncClient    = m.SyncOccurrence.SyncClient,
                        ClientEntity  = m.SyncEntryPair.ClientEntry != null ? m.SyncEntryPair.ClientEntry.Entity : null,
                        HostEntity    = m.SyncEntryPair.HostEntry != null ? m.SyncEntryPair.HostEntry.Entity : null
                    }))
                .Subscribe<SyncFailure>()
                .Subscribe<SyncOccurrence>()
                .Subscribe<SyncClient>()
                .Execute(cancellationToken).ConfigureAwait(false);
        });
    }

    [HttpPost]
    public ApiResponse GetOverview(Guid id)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // First throws if no failure has this id, and the match is made on the projected row's
            // SyncFailure.
            var result = this.db.SyncFailures
                .Select(m => new SyncFailureOverviewViewModel
                {
                    SyncFailure    = m,
                    SyncOccurrence = m.SyncOccurrence,
                    SyncClient     = m.SyncOccurrence.SyncClient,
                    ClientEntity   = m.SyncEntryPair.ClientEntry != null ? m.SyncEntryPair.ClientEntry.Entity : null,
                    HostEntity     = m.SyncEntryPair.HostEntry != null ? m.SyncEntryPair.HostEntry.Entity : null,
                })
                .First(m => m.SyncFailure.ID == id);

            return result;
        });
    }

    private Select2Option GetEntityTypeOption(EntityClrTypeGroup group)
    {
        // Cutting at the first '[' drops generic arguments before taking the last dot segment,
        // e.g. "Ns.Box`1[[Ns.Item]]" becomes "Box`1" and "Shop.Models.Order" becomes "Order".
        var entityTypeLabel = group.EntityClrTypeFullName
            .Split('[')[0].Split('.').LastOrDefault();

        return new Select2Option
        {
            id   = group.EntityClrTypeFullName,
            text = group.Count == null ? entityTypeLabel : $"{entityTypeLabel} ({group.Count})"
        };
    }
}
