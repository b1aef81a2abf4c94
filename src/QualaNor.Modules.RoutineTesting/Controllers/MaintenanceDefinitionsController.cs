/*
 * Serves maintenance definitions. A paging endpoint reuses the shared filtered listing with the
 * maintenance row type, and saving also stores the linked service definition.
 */
using Sylenix.CS.Universal.Classes;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Modules.Paging;
using QualaNor.Modules.RoutineTesting.Controllers.Abstractions;
using QualaNor.Modules.RoutineTesting.Models.Filters;
using QualaNor.Modules.RoutineTesting.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.RoutineTesting.Controllers;

public class MaintenanceDefinitionsController
    : RoutineTestDefinitionsController<MaintenanceDefinition, MaintenanceDefinitionIndexFilter>
{
    public MaintenanceDefinitionsController(
        CoreDbContext dbContext,
        AssetStateManager assetStateManager)
        : base(dbContext, assetStateManager)
    {
    }

    [HttpPost]
    public System.Threading.Tasks.Task<ApiResponse<PagingResponse<MaintenanceDefinitionIndexRowViewModel>>> GetFilteredMaintenanceDefinitions(
        PagingRequest<MaintenanceDefinition, MaintenanceDefinitionIndexFilter> request, CancellationToken cancellationToken)
    {
        // Returns MaintenanceDefinitionIndexRowViewModel rows filtered by
        // MaintenanceDefinitionIndexFilter.
        return this.GetFilteredRoutineTestDefinition<MaintenanceDefinitionIndexRowViewModel>(
            request, cancellationToken);
    }

    /// <summary>
    /// ServiceDefinitionId is assigned before the shared base update runs. The calibration
    /// controller uses the opposite order and copies its own fields after the base update.
    /// </summary>
    protected override void UpdateEntity(MaintenanceDefinition dbEntity, MaintenanceDefinition viewModel)
    {
        dbEntity.ServiceDefinitionId = viewModel!.ServiceDefinitionId;
        base.UpdateEntity(dbEntity, viewModel);
    }

}
