/*
 * Serves service definitions with the shared definition controller behavior unchanged and adds
 * only a paging endpoint.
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

public class ServiceDefinitionsController : RoutineTestDefinitionsController<ServiceDefinition, ServiceDefinitionIndexFilter>
{
    public ServiceDefinitionsController(CoreDbContext dbContext, AssetStateManager assetStateManager)
        : base(dbContext, assetStateManager)
    {
    }

    [HttpPost]
    public System.Threading.Tasks.Task<ApiResponse<PagingResponse<ServiceDefinitionIndexRowViewModel>>> GetFilteredServiceDefinitions(
        PagingRequest<ServiceDefinition, ServiceDefinitionIndexFilter> request, CancellationToken cancellationToken)
    {
        // Returns ServiceDefinitionIndexRowViewModel rows filtered by ServiceDefinitionIndexFilter
        // through the shared listing.
        return this.GetFilteredRoutineTestDefinition<ServiceDefinitionIndexRowViewModel>(
            request, cancellationToken);
    }
}
