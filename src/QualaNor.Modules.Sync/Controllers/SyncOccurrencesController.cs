/*
 * Serves a POST endpoint that returns one page of sync occurrences as row view models, each with
 * its sync client, failure count and queued-change counts. The query is built through
 * BuildDbQuery, registered with Subscribe for four entity types, run with the caller's
 * cancellation token, and wrapped by ApiResponseBuilder.Create into an ApiResponse.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Core.NewSyncConcept;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Sync.Models;
using QualaNor.Modules.Sync.Models.Filters;

namespace QualaNor.Modules.Sync.Controllers
{
    /// <summary>
    /// Query endpoint over the SyncOccurrence set of CoreDbContext; the context given to the
    /// constructor goes to the base class.
    /// </summary>
    public class SyncOccurrencesController : ApiController<CoreDbContext, SyncOccurrence>
    {
        public SyncOccurrencesController(CoreDbContext dbContext) : base(dbContext)
        { }

        /// <summary>
        /// Page runs before Select, so the request's paging, typed on SyncOccurrence, applies to
        /// the entities, and the counts are computed only for rows in that page. Each of the six
        /// counts filters Queue by one side (Client or Host) and one change type. An occurrence
        /// with two Client Modify items and one Host New item gets a client ModifyCount of 2, a
        /// host NewCount of 1, and 0 for the other four counts.
        /// </summary>
        [HttpPost]
        public Task<ApiResponse<PagingResponse<SyncOccurrenceRowViewModel>>> GetFilteredSyncOccurrences(
            PagingRequest<SyncOccurrence, SyncOccurrenceIndexFilter> request
            , CancellationToken cancellationToken
        ) => ApiResponseBuilder.Create(
            async () => await this.BuildDbQuery(db =>
                db.SyncOccurrences
                .Page(request)
                .Select(m => new SyncOccurrenceRowViewModel
                {
                    SyncOccurrence = m,
                    SyncClient = m.SyncClient,
                    FailureCount = m.Failures.Count(),
                    ClientQueueCount = new SyncQueueCountViewModel
                    {
                        DeleteCount = m.Queue.Count(m => m.ClientOrHost == SyncQueueItem.ClientOrHostEnum.Client && m.ChangeType == SyncQueueItem.ChangeTypeEnum.Delete),
                        ModifyCount = m.Queue.Count(m => m.ClientOrHost == SyncQueueItem.ClientOrHostEnum.Client && m.ChangeType == SyncQueueItem.ChangeTypeEnum.Modify),
                        NewCount = m.Queue.Count(m => m.ClientOrHost == SyncQueueItem.ClientOrHostEnum.Client && m.ChangeType == SyncQueueItem.ChangeTypeEnum.New),
                    },
                    HostQueueCount = new SyncQueueCountViewModel
                    {
                        DeleteCount = m.Queue.Count(m => m.ClientOrHost == SyncQueueItem.ClientOrHostEnum.Host && m.ChangeType == SyncQueueItem.ChangeTypeEnum.Delete),
                        ModifyCount = m.Queue.Count(m => m.ClientOrHost == SyncQueueItem.ClientOrHostEnum.Host && m.ChangeType == SyncQueueItem.ChangeTypeEnum.Modify),
                        NewCount = m.Queue.Count(m => m.ClientOrHost == SyncQueueItem.ClientOrHostEnum.Host && m.ChangeType == SyncQueueItem.ChangeTypeEnum.New),
                    },
                })
            )
            .Subscribe<SyncOccurrence>()
            .Subscribe<SyncClient>()
            .Subscribe<SyncFailure>()
            .Subscribe<SyncQueueItem>()
            .Execute(cancellationToken)
            .ConfigureAwait(false)
        );
    }
}
