/*
 * Serves capability records to clients: the base options controller reads the Capabilities set
 * given by DbSet and maps rows through GetOption, while GetFilteredCapabilities returns a filtered
 * page of full records from the same CoreDbContext.
 */
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication.Capabilities.Abstractions;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Mvc.Models.Filters;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using static Sylenix.Mvc.Builders.ApiResponseBuilder;

namespace QualaNor.Modules.Enterprise.Controllers;

public class CapabilitiesController : Select2OptionsApiController<Capability, CapabilityIndexFilter>
{
    public CapabilitiesController(CoreDbContext dbContext) 
        : base(dbContext) { }

    protected override DbSet<Capability> DbSet => db.Capabilities;
    
    /// <summary>
    /// The option's id is the capability ID and its label is the Name.
    /// </summary>
    protected override Select2Option GetOption(Capability item)
    {
        return new Select2Option
        {
            id = item.ID, 
            text = item.Name
        };
    }
    
    [HttpPost]
    public Task<ApiResponse<PagingResponse<Capability>>>
        GetFilteredCapabilities(PagingRequest<Capability, CapabilityIndexFilter> request, CancellationToken cancellationToken)
    {
        return Create(async () =>
        {
            // The query is paged according to the request and run with the caller's cancellation
            // token; Create wraps the awaited result as the API response.
            var result = await this.BuildDbQuery(
                    dbContext => dbContext.Capabilities.Page(request)
                ).Subscribe<Capability>()
                .Execute(cancellationToken)
                .ConfigureAwait(false);
            
            return result;
        });
    }
}
