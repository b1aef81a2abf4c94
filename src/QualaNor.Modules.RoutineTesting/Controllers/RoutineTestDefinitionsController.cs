/*
 * Binds the generic definitions controller to the RoutineTestDefinition base type and adds only a
 * paging endpoint.
 */
using Sylenix.CS.Universal.Classes;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.RoutineTesting.Controllers.Abstractions;
using QualaNor.Modules.RoutineTesting.Models.Filters;
using QualaNor.Modules.RoutineTesting.Utils;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.RoutineTesting.Controllers;

public class RoutineTestDefinitionsController
    : RoutineTestDefinitionsController<RoutineTestDefinition, RoutineTestDefinitionIndexFilter>
{
    public RoutineTestDefinitionsController(
        CoreDbContext dbContext,
        AssetStateManager assetStateManager)
        : base(dbContext, assetStateManager)
    {
    }

    [HttpPost]
    public System.Threading.Tasks.Task<ApiResponse<PagingResponse<RoutineTestDefinitionIndexRowViewModel>>> GetFilteredRoutineTestDefinitions(
        PagingRequest<RoutineTestDefinition, RoutineTestDefinitionIndexFilter> request, CancellationToken cancellationToken)
    {
        // Uses the same shared listing as the specific definition controllers, here returning
        // non-generic RoutineTestDefinitionIndexRowViewModel rows.
        return this.GetFilteredRoutineTestDefinition<RoutineTestDefinitionIndexRowViewModel>(
            request, cancellationToken);
    }
}
