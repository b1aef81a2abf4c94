/*
 * Returns one page of scheduled routine tests, filtered by ScheduledRoutineTestResultIndexFilter,
 * as a paging response wrapped in an ApiResponse. Unlike the ApiController-based controllers, it
 * derives from Controller and keeps the database context itself.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Models.Filters;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Mvc.Controllers
{
    public class ScheduledRoutineTestResultsController : Controller
    {
        protected readonly CoreDbContext db;

        public ScheduledRoutineTestResultsController(CoreDbContext dbContext)
        {
            db = dbContext;
        }

        /// <summary>
        /// The query pages RoutineTestSchedule with the request's filter and paging, registers
        /// Asset, RoutineTestResult and RoutineTestDefinition on the builder, and only then runs
        /// it; the cancellation token reaches Execute.
        /// </summary>
        [HttpPost]
        public Task<ApiResponse<PagingResponse<ScheduledRoutineTestResult>>> GetFilteredItems(PagingRequest<ScheduledRoutineTestResult, ScheduledRoutineTestResultIndexFilter> request, CancellationToken cancellationToken) =>
            ApiResponseBuilder.Create(async () =>
                await this.BuildDbQuery(dbContext => dbContext.RoutineTestSchedule.Page(request))
                    .Subscribe<Asset>()
                    .Subscribe<RoutineTestResult>()
                    .Subscribe<RoutineTestDefinition>()
                    .Execute(cancellationToken)
                    .ConfigureAwait(false)
            );
    }
}
