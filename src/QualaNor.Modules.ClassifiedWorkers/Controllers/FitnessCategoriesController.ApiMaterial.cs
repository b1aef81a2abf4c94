/*
 * Serves fitness categories through an API controller: a select-list option for each category, a
 * save endpoint that inserts or updates one category, and a paged listing that wraps each category
 * in a row view model. Both endpoints work on the db context passed to the base constructor.
 */
using System.Threading.Tasks;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Responses;
using Sylenix.CS.Attributes;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using global::QualaNor.Core.Controllers.Abstractions;
using global::QualaNor.Modules.ClassifiedWorkers.Models.Filters;
using global::QualaNor.Modules.Paging;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Linq;
using System.Threading;
using Microsoft.EntityFrameworkCore;

namespace QualaNor.Modules.ClassifiedWorkers.Controllers;

[JSViewModel]
public class FitnessCategoryIndexRowViewModel
{
    public FitnessCategory FitnessCategory { get; set; }
}

public class FitnessCategoriesController : Select2OptionsApiController<FitnessCategory, FitnessCategoryIndexFilter>
{
    private readonly IAuthContext authcontext;

    public FitnessCategoriesController(CoreDbContext dbContext, IAuthContext authcontext)
        : base(dbContext)
    {
        this.authcontext = authcontext;
    }

    protected override DbSet<FitnessCategory> DbSet => db.FitnessCategories;
    /// <summary>
    /// Shows a category as "Code: Description", so Code "A1" with Description "Fit for duty" gives
    /// the text "A1: Fit for duty", with the ID as the option value.
    /// </summary>
    protected override Select2Option GetOption(FitnessCategory item) => new()
    {
        id = item.ID,
        text = item.Code + ": " + item.Description
    };

    /// <summary>
    /// Inserts when the posted ID is empty and otherwise updates the stored row, then persists in
    /// one SaveChanges call.
    /// </summary>
    [HttpPost]
    public ApiResponse Save(FitnessCategory viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // An empty Guid marks a new category, so the server assigns the ID before adding the
            // posted object itself to the set.
            if (viewModel.ID == Guid.Empty)
            {
                viewModel.ID = Guid.NewGuid();
                db.FitnessCategories.Add(viewModel);
            }
            else
            {
                // First throws if no row has this ID, so an update for an unknown category never
                // reaches SaveChanges.
                var model = db.FitnessCategories.First(m => m.ID == viewModel.ID);
                // Only these four fields are copied onto the tracked entity; any other posted
                // values are ignored on update.
                model.Description = viewModel.Description;
                model.Code = viewModel.Code;
                model.IsCommentRequired = viewModel.IsCommentRequired;
                model.IsRcaAccessBlocked = viewModel.IsRcaAccessBlocked;
            }
            db.SaveChanges();
        });
    }

    /// <summary>
    /// Pages the category set by the request, wraps each result in a row view model and runs the
    /// query with the caller's cancellation token.
    /// </summary>
    [HttpPost]
    public async Task<ApiResponse<PagingResponse<FitnessCategoryIndexRowViewModel>>> GetFilteredFitnessCategories(PagingRequest<FitnessCategory, FitnessCategoryIndexFilter> request, CancellationToken cancellationToken)
    {
        return await ApiResponseBuilder.Create(async ()
            => await this.BuildDbQuery(dbContext => dbContext.FitnessCategories.Page(request)
                    .Select(m => new FitnessCategoryIndexRowViewModel
                    {
                        FitnessCategory = m,
                    }))
                .Subscribe<FitnessCategory>()
                .Execute(cancellationToken)
                .ConfigureAwait(false));

    }
}
