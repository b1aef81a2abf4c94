/*
 * Generic base API controller for sample points of one subtype. It supplies only the shared field
 * copy used when updating a stored sample point. Derived controllers define Save and extend the
 * copy with their own fields.
 */
using Sylenix.CS.Universal.Classes;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;

namespace QualaNor.Modules.Survey.Controllers.Abstractions
{
    public abstract class SamplePointsController<TEntity> : ApiController<TEntity>
        where TEntity : SamplePoint
    {
        public SamplePointsController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Takes the base SamplePoint type, so overrides must cast to reach subtype fields; all six
        /// shared fields are overwritten from the view model.
        /// </summary>
        protected virtual void UpdateEntity(SamplePoint dbEntity, SamplePoint viewModel)
        {
            dbEntity.UserId = viewModel.UserId;
            dbEntity.Timestamp = viewModel.Timestamp;
            dbEntity.ReferencePointId = viewModel.ReferencePointId;
            dbEntity.SensorId = viewModel.SensorId;
            dbEntity.Status = viewModel.Status;
            dbEntity.FaultedReason = viewModel.FaultedReason;
        }
    }
}
