/*
 * Serves nuclide records over HTTP: select options labelled by name and symbol, a paged and
 * filtered list, and a save action that inserts or updates. The queryable and the save action both
 * use the Nuclides set of the context passed to the base constructor.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.EntityFrameworkCore;
using Microsoft.AspNetCore.Mvc;

using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;

using QualaNor.Core.DbQuerying;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Models.Filters;

namespace QualaNor.Mvc.Controllers
{
	public class NuclidesController : Select2OptionsApiController<Nuclide, NuclideIndexFilter>
    {
        public NuclidesController(CoreDbContext dbContext) : base(dbContext) { }

        /// <summary>
        /// Label joins name and symbol: Name "Cobalt" with Symbol "Co" gives "Cobalt (Co)".
        /// </summary>
        protected override Select2Option GetOption(Nuclide item) =>
            new Select2Option
            {
                id = item.ID,
                text = $"{item.Name} ({item.Symbol})"
            };

        protected override IQueryable<Nuclide> DbSet => db.Nuclides;

        [HttpPost]
        public Task<ApiResponse<PagingResponse<Nuclide>>> GetFilteredNuclides(PagingRequest<Nuclide, NuclideIndexFilter> request, CancellationToken cancellationToken)
        {
            return ApiResponseBuilder.Create(async () =>
            {
                // Paging and filtering come from the request through Page; the cancellation token
                // goes on to Execute.
                return await this.BuildDbQuery<Nuclide>(dbContext => dbContext.Nuclides.Page(request))
                    .Subscribe<Nuclide>()
                    .Execute(cancellationToken)
                    .ConfigureAwait(false);
            });
        }

        [HttpPost]
        public ApiResponse Save(Nuclide viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // An empty Guid marks a new record, so the key for a new row is generated here
                // before Add.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();
                    db.Nuclides.Add(viewModel);
                }
                else
                {
                    // First throws InvalidOperationException when no row has this ID, so an
                    // unknown ID fails rather than inserting; only the four fields below are
                    // copied.
                    var model = db.Nuclides.First(m => m.ID == viewModel.ID);
                    model.Name = viewModel.Name;
                    model.Symbol = viewModel.Symbol;
                    model.DecayEmissionType = viewModel.DecayEmissionType;
                    model.HalfLife = viewModel.HalfLife;
                }

                // One SaveChanges call commits either the insert or the update.
                db.SaveChanges();
            });
        }
	}
}
