/*
 * Creates or updates spatial reference points from a submitted model, using an empty ID to tell a
 * new record from an existing one. A new record gets a fresh Guid and is added. An existing one
 * has only its name, X, Y, Z, customer and facility overwritten. Any other behaviour comes from
 * the generic reference point controller base.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Survey.Controllers.Abstractions;
using QualaNor.Modules.Survey.Models.Filters;

namespace QualaNor.Modules.Survey.Controllers
{
    public class SpatialReferencePointsController : ReferencePointsController<SpatialReferencePoint, SpatialReferencePointIndexFilter>
    {
        public SpatialReferencePointsController(CoreDbContext dbContext)
            : base(dbContext)
        {
        }

        [HttpPost]
        public ApiResponse Save(SpatialReferencePoint viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var isNew = viewModel.ID == Guid.Empty;

                if (isNew)
                {
                    // The key is set here, before Add, so the new record never reaches the
                    // database with an empty ID.
                    viewModel.ID = Guid.NewGuid();

                    db.ReferencePoints.Add(viewModel);
                }
                else
                {
                    // First throws if the ID matches no stored point; fields not copied below keep
                    // their stored values.
                    var existing = db.SpatialReferencePoints.First(m => m.ID == viewModel.ID);

                    existing.Name = viewModel.Name;

                    existing.X = viewModel.X;
                    existing.Y = viewModel.Y;
                    existing.Z = viewModel.Z;

                    existing.CustomerId = viewModel.CustomerId;
                    existing.FacilityId = viewModel.FacilityId;
                }

                // One save covers both paths.
                db.SaveChanges();
            });
        }
    }
}
