/*
 * Updates spatial sample point requests. It keeps the generic request controller's behaviour and
 * adds copying of the X, Y and Z coordinates when an existing entity is updated.
 */
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Survey.Controllers.Abstractions;

namespace QualaNor.Modules.Survey.Controllers
{
    public class SpatialSamplePointRequestsController : SamplePointRequestsController<SpatialSamplePointRequest>
    {
        public SpatialSamplePointRequestsController(CoreDbContext dbContext)
            : base(dbContext)
        {
        }

        protected override void UpdateEntity(SpatialSamplePointRequest dbEntity, SpatialSamplePointRequest viewModel)
        {
            // The base update runs first, so whatever it copies is kept, and this override adds
            // only the three coordinates.
            base.UpdateEntity(dbEntity, viewModel);

            dbEntity.X = viewModel.X;
            dbEntity.Y = viewModel.Y;
            dbEntity.Z = viewModel.Z;
        }
    }
}
