/*
 * Exposes maintenance results through the shared routine test results controller and adds only a
 * paging endpoint; the constructor forwards all four services unchanged.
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

public class MaintenanceResultsController : RoutineTestResultsController<MaintenanceResult>
{
    public MaintenanceResultsController(
        CoreDbContext dbContext,
        AssetStateManager assetStateManager,
        RoutineTestExpiryDateCalculator expiryDateCalculator,
        IAuthContext authContext)
        : base(dbContext, assetStateManager, expiryDateCalculator, authContext)
    {
    }

    [HttpPost]
    public System.Threading.Tasks.Task<ApiResponse<PagingResponse<RoutineTestResultRowViewModel>>> GetFilteredMaintenanceResults(
        PagingRequest<MaintenanceResult, MaintenanceResultIndexFilter> request, CancellationToken cancellationToken)
    {
        // The type argument selects MaintenanceResultIndexFilter, and rows come back as the shared
        // RoutineTestResultRowViewModel rather than a maintenance-specific type.
        return this.GetFilteredRoutineTestResult<MaintenanceResultIndexFilter>(request, cancellationToken);
    }
}
