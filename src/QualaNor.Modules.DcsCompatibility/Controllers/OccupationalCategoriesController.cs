/*
 * Serves the DCS occupational categories on top of the Select2 options base controller. It
 * supplies the DbSet and the option shape that the base works from. Save inserts or updates one
 * category, and GetFilteredOccupationalCategories returns one page of index rows.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.DcsCompatibility.Models.Filters;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;

namespace QualaNor.Mvc.Controllers;

/// <summary>
/// Index row shape: the category entity itself, with nothing derived added.
/// </summary>
[JSViewModel]
public class OccupationalCategoryIndexRowViewModel
{
    public OccupationalCategory OccupationalCategory { get; set; }
}

/// <summary>
/// Occupational categories of the DCS module: list, options for the user edit page, save and remove.
/// </summary>
public class OccupationalCategoriesController : Select2OptionsApiController<OccupationalCategory, OccupationalCategoryIndexFilter>
{
    public OccupationalCategoriesController(CoreDbContext dbContext)
        : base(dbContext)
    {
    }

    protected override DbSet<OccupationalCategory> DbSet => db.OccupationalCategories;

    /// <summary>
    /// The text joins code and description with a colon, so code "A1" and description "Welder" give
    /// "A1: Welder". A null part concatenates as an empty string.
    /// </summary>
    protected override Select2Option GetOption(OccupationalCategory item) => new()
    {
        id = item.ID,
        text = item.Code + ": " + item.Description
    };

    [HttpPost]
    public ApiResponse Save(OccupationalCategory viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // An empty ID marks a new category, which gets a fresh Guid before it is added. Any
            // other ID must exist, because First throws when no row matches.
            if (viewModel.ID == Guid.Empty)
            {
                viewModel.ID = Guid.NewGuid();
                db.OccupationalCategories.Add(viewModel);
            }
            else
            {
                // Only Code, Description and IsEnabled are copied onto the tracked row, and other
                // posted fields are ignored.
                var model = db.OccupationalCategories.First(m => m.ID == viewModel.ID);
                model.Code = viewModel.Code;
                model.Description = viewModel.Description;
                model.IsEnabled = viewModel.IsEnabled;
            }
            db.SaveChanges();
        });
    }

    [HttpPost]
    public async Task<ApiResponse<PagingResponse<OccupationalCategoryIndexRowViewModel>>> GetFilteredOccupationalCategories(PagingRequest<OccupationalCategory, OccupationalCategoryIndexFilter> request, CancellationToken cancellationToken)
    {
        // Each row wraps the whole entity, so the index receives every column of the category.
        return await ApiResponseBuilder.Create(async ()
            => await this.BuildDbQuery(dbContext => dbContext.OccupationalCategories.Page(request)
                    .Select(m => new OccupationalCategoryIndexRowViewModel
                    {
                        OccupationalCategory = m,
                    }))
                .Subscribe<OccupationalCategory>()
                .Execute(cancellationToken)
                .ConfigureAwait(false));
    }
}
