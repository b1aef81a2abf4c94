/*
 * Exposes service results through the shared routine test results controller, adds only a paging
 * endpoint and forwards all constructor services to the base.
 */
using Sylenix.CS.Universal.Classes;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Modules.Paging;
using QualaNor.Modules.RoutineTesting.Controllers.Abstractions;
using QualaNor.Modules.RoutineTesting.Models.Filters;
using QualaNor.Modules.RoutineTesting.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.RoutineTesting.Controllers;

public class ServiceResultsController : RoutineTestResultsController<ServiceResult>
{
    public ServiceResultsController(
        CoreDbContext dbContext,
        AssetStateManager assetStateManager,
        RoutineTestExpiryDateCalculator expiryDateCalculator,
        IAuthContext authcontext)
        : base(dbContext, assetStateManager, expiryDateCalculator, authcontext)
    {
    }

    [HttpPost]
    public System.Threading.Tasks.Task<ApiResponse<PagingResponse<RoutineTestResultRowViewModel>>> GetFilteredServiceResults(
        PagingRequest<ServiceResult, ServiceResultIndexFilter> request, CancellationToken cancellationToken)
    {
        // Rows use the shared RoutineTestResultRowViewModel; only the filter type,
        // ServiceResultIndexFilter, differs from the other result controllers.
        return this.GetFilteredRoutineTestResult<ServiceResultIndexFilter>(request, cancellationToken);
    }
}
