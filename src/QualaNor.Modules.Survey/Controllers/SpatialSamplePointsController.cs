/*
 * API controller for spatial sample points. Save inserts a new point when the ID is empty.
 * Otherwise it loads the stored point by ID and applies the overridden UpdateEntity, which copies
 * the shared fields first and then X, Y and Z. Both paths are saved in one SaveChanges call.
 */
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc;

using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using QualaNor.Core.DbModels.SamplePoints;
using QualaNor.Modules.Survey.Controllers.Abstractions;

namespace QualaNor.Modules.Survey.Controllers
{
    public class SpatialSamplePointsController : SamplePointsController<SpatialSamplePoint>
    {
        public SpatialSamplePointsController(Core.Database.CoreDbContext dbContext) : base(dbContext)
        {
        }

        [HttpPost]
        public ApiResponse Save(SpatialSamplePoint viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // An empty Guid means a new point: for example an incoming ID of all zeros is
                // replaced with a new Guid before Add.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();
                    db.SamplePoints.Add(viewModel);
                }
                else
                {
                    // First throws InvalidOperationException when no sample point has the ID.
                    var dbEntity = db.SamplePoints.First(m => m.ID == viewModel.ID);
                    UpdateEntity(dbEntity, viewModel);
                }

                db.SaveChanges();
            });
        }

        protected override void UpdateEntity(Core.DbModels.SamplePoints.Abstractions.SamplePoint dbEntity, Core.DbModels.SamplePoints.Abstractions.SamplePoint viewModel)
        {
            // The shared fields are copied through the base before the coordinates.
            base.UpdateEntity(dbEntity, viewModel);

            // Both casts require the arguments to be SpatialSamplePoint instances; otherwise they
            // throw InvalidCastException.
            var spatialDbEntity = (SpatialSamplePoint)dbEntity;
            var spatialViewModel = (SpatialSamplePoint)viewModel;

            spatialDbEntity.X = spatialViewModel.X;
            spatialDbEntity.Y = spatialViewModel.Y;
            spatialDbEntity.Z = spatialViewModel.Z;
        }
    }
}
