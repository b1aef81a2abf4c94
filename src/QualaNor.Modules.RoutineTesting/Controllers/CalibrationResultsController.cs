/*
 * Saves and lists calibration results through the shared routine test results controller and adds
 * probe checks on save. The result's asset must satisfy its type's probe rule, and the probe link
 * is copied from the asset before the base save runs.
 */
using Sylenix.CS.Universal.Classes;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Modules.Paging;
using QualaNor.Modules.RoutineTesting.Controllers.Abstractions;
using QualaNor.Modules.RoutineTesting.Models.Filters;
using QualaNor.Modules.RoutineTesting.Resources;
using QualaNor.Modules.RoutineTesting.Utils;
using QualaNor.SensorTypes;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.RoutineTesting.Controllers;

public class CalibrationResultsController : RoutineTestResultsController<CalibrationResult>
{
    public CalibrationResultsController(
        CoreDbContext dbContext,
        AssetStateManager assetStateManager,
        RoutineTestExpiryDateCalculator expiryDateCalculator,
        IAuthContext authContext)
        : base(dbContext, assetStateManager, expiryDateCalculator, authContext)
    {
    }

    [HttpPost]
    public Task<ApiResponse<PagingResponse<RoutineTestResultRowViewModel>>> GetFilteredCalibrationResults(
        PagingRequest<CalibrationResult, CalibrationResultIndexFilter> request, CancellationToken cancellationToken)
    {
        return this.GetFilteredRoutineTestResult<CalibrationResultIndexFilter>(request, cancellationToken);
    }

    protected override Core.DbModels.RoutineTesting.Abstractions.RoutineTestResult SaveItem(CalibrationResult viewModel)
    {
        // First throws if no asset has the given ID, so an unknown AssetId stops the save here.
        var asset = this.db.Assets.Include(m => m.AssetType).First(m => m.ID == viewModel.AssetId);
        
        if (asset.AssetType.ProbeRequirement == ProbeRequirement.Always && asset.ProbeId == null)
        {
            throw new InvalidOperationException(LocalizedText.CalibrationResultsController_Save_ProbeRequired);
        }

        // Comparing nullable flags with == true treats null as false, so only types with both
        // flags set are rejected.
        if (asset.AssetType.IsProbe == true && asset.AssetType.IsCalibrationDependant == true)
        {
            throw new InvalidOperationException(LocalizedText.CalibrationResultsController_Save_ProbeNotSupported);
        }

        // The probe comes from the asset and replaces any ProbeId sent with the result; it is null
        // when the asset has no probe.
        viewModel.ProbeId = asset.ProbeId;

        var result = base.SaveItem(viewModel);
        return result;
    }
}
