/*
 * Generic base API controller for sample point requests of one subtype. Save decides between
 * insert and update from the incoming ID. An update loads the stored row of that subtype and
 * copies fields onto it through the overridable UpdateEntity. Both paths end in one SaveChanges
 * call, wrapped by ApiResponseBuilder.Create.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using System;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.DbModels.SamplePoints.Abstractions;
using Sylenix.SignalR.MvcServer.Controllers;
using QualaNor.Core.DbModels.Abstract;

namespace QualaNor.Modules.Survey.Controllers.Abstractions
{
    public abstract class SamplePointRequestsController<TEntity> : ApiController<CoreDbContext, TEntity>
           where TEntity : SamplePointRequest
    {
        public SamplePointRequestsController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Copies only State, SamplePointId and SensorId; subclasses override this to copy more
        /// fields and should call the base.
        /// </summary>
        protected virtual void UpdateEntity(TEntity dbEntity, TEntity viewModel)
        {
            dbEntity.State = viewModel.State;
            dbEntity.SamplePointId = viewModel.SamplePointId;
            dbEntity.SensorId = viewModel.SensorId;
        }

        [HttpPost]
        public ApiResponse Save(TEntity viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // An empty Guid marks a new record: it gets a fresh ID and is added as it is.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();
                    db.SamplePointRequests.Add(viewModel);
                }
                else
                {
                    // First throws InvalidOperationException when no request of this subtype has
                    // the ID.
                    var dbEntity = db.SamplePointRequests.OfType<TEntity>().First(m => m.ID == viewModel.ID);
                    UpdateEntity(dbEntity, viewModel);
                }

                db.SaveChanges();
            });
        }
    }
}
