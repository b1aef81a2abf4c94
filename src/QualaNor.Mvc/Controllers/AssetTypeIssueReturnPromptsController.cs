using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Mvc.Models.Filters;

namespace QualaNor.Mvc.Controllers;

/// <summary>
/// The prompts an asset type asks on issue or return, which the BraviTra client reads when an asset is chosen
/// (BraviTraClientCapability grants the path).
/// </summary>
public class AssetTypeIssueReturnPromptsController : ApiController<AssetTypeIssueReturnPrompt>
{
    public AssetTypeIssueReturnPromptsController(CoreDbContext dbContext) : base(dbContext)
    {
    }

    [HttpPost]
    public async Task<ApiResponse<PagingResponse<AssetTypeIssueReturnPrompt>>> GetFilteredIssueReturnPrompts(PagingRequest<AssetTypeIssueReturnPrompt, AssetTypeIssueReturnPromptIndexFilter> request, CancellationToken cancellationToken)
    {
        return await ApiResponseBuilder.Create(async () =>
            await this.BuildDbQuery<AssetTypeIssueReturnPrompt>(dbContext => dbContext.IssueReturnPrompts.OfType<AssetTypeIssueReturnPrompt>().Page(request))
                .Subscribe<AssetTypeIssueReturnPrompt>()
                .Execute(cancellationToken)
                .ConfigureAwait(false));
    }
}
