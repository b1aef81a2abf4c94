/*
 * Serves sensor result amendments to the client in two ways. One action reads a single amendment
 * by ID through the observable getter. The other builds a paged database query over all
 * amendments, sorted by amendment date, and runs it. The filter type below supplies the conditions
 * that a list request carries.
 */
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Paging;

namespace QualaNor.Mvc.Controllers
{
    /// <summary>
    /// The amendments made to sensor results, newest first unless the request orders them.
    /// </summary>
    [Authorize]
    public class SensorResultAmendmentController : Controller
    {
        private readonly CoreDbContext db;

        public SensorResultAmendmentController(CoreDbContext dbContext)
        {
            db = dbContext;
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<SensorResultAmendment>> GetOne(ApiObservableGetter getter) =>
            ApiResponseBuilder.Create(() => getter.GetResponseAndSubscribe(db, m => m.SensorResultAmendments, m => m.ID == getter.EntityId));

        /// <summary>
        /// The query sorts by AmendmentDate before Page applies the request, then is subscribed for
        /// SensorResultAmendment and run with the caller's cancellation token.
        /// ConfigureAwait(false) lets the continuation run off the request context.
        /// </summary>
        [HttpPost]
        public Task<ApiResponse<PagingResponse<SensorResultAmendment>>> GetFilteredSensorResultAmendments(PagingRequest<SensorResultAmendment, SensorResultAmendmentIndexFilter> request, CancellationToken cancellationToken) =>
            ApiResponseBuilder.Create(async () =>
                await this.BuildDbQuery(dbContext => dbContext.SensorResultAmendments.OrderByDescending(m => m.AmendmentDate).Page(request))
                    .Subscribe<SensorResultAmendment>()
                    .Execute(cancellationToken)
                    .ConfigureAwait(false));
    }

    /// <summary>
    /// Each value that is set adds one condition, and all must hold.
    /// </summary>
    [JSViewModel]
    public class SensorResultAmendmentIndexFilter : IndexFilter<SensorResultAmendment>
    {
        public Guid? IssueReturnRecordId { get; set; }

        public Guid? SensorResultId { get; set; }

        /// <summary>
        /// With neither value set, the list is empty and adds no condition.
        /// </summary>
        protected override IEnumerable<Expression<Func<SensorResultAmendment, bool>>> BuildExpression()
        {
            var predicates = new List<Expression<Func<SensorResultAmendment, bool>>>();

            if (IssueReturnRecordId.HasValue)
            {
                predicates.Add(m => m.IssueReturnRecordId == IssueReturnRecordId.Value);
            }

            if (SensorResultId.HasValue)
            {
                // Matching the original result as well finds both sides of a chain. Example:
                // result A is replaced by B, then B by C. Filtering on B returns the A→B
                // amendment, where B is SensorResultId, and the B→C amendment, where B is
                // OriginalResultId.
                predicates.Add(m => m.SensorResultId == SensorResultId.Value || m.OriginalResultId == SensorResultId.Value);
            }

            return predicates;
        }
    }
}
