/*
 * Serves scenario measurement groups to the client through one CoreDbContext. It offers a paged
 * index list, an insert-or-update save, and observable lists of a group's measurands and sensor
 * links filtered by group ID. It also produces paged Select2 options. The save action also deletes
 * a group's sensor links when the group moves from limited to unlimited sensor mode.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Modules.Simulation.Models.Filters;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using QualaNor.Core.Database;

namespace QualaNor.Modules.Simulation.Scenario.Controllers
{
    [Authorize]
    public class ScenarioMeasurementGroupsController : Select2OptionsApiController<ScenarioMeasurementGroup, ScenarioMeasurementGroupIndexFilter>
    {
        protected override IQueryable<ScenarioMeasurementGroup> DbSet => db.ScenarioMeasurementGroups;

        public ScenarioMeasurementGroupsController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        [HttpPost]
        public Task<ApiResponse<PagingResponse<ScenarioMeasurementGroupIndexRowViewModel>>> GetFilteredScenarioMeasurementGroups(PagingRequest<ScenarioMeasurementGroup, ScenarioMeasurementGroupIndexFilter> request, CancellationToken cancellationToken)
        {
            return ApiResponseBuilder.Create(async () =>
            {
                // Each group row is wrapped in an index view model after paging is applied.
                // Subscribe on the ScenarioMeasurementGroup type is set before Execute runs the
                // query.
                var p = this.BuildDbQuery(dbContext => dbContext.ScenarioMeasurementGroups.Page(request)
                    .Select(m => new ScenarioMeasurementGroupIndexRowViewModel()
                    {
                        ScenarioMeasurementGroup = m
                    }));

                var x = await p.Subscribe<ScenarioMeasurementGroup>().Execute(cancellationToken).ConfigureAwait(false);

                return x;
            });
        }

        [HttpPost]
        public ApiResponse Save(ScenarioMeasurementGroup viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // As with the other saves, an empty ID means insert and gets a new Guid. A
                // non-empty ID must match an existing row, or First throws.
                bool isNew = viewModel.ID == Guid.Empty;

                if (isNew)
                {
                    viewModel.ID = Guid.NewGuid();

                    db.ScenarioMeasurementGroups.Add(viewModel);
                }
                else
                {
                    var dbEntity = db.ScenarioMeasurementGroups.First(m => m.ID == viewModel.ID);

                    dbEntity.Name = viewModel.Name;
                    dbEntity.UnitTypeName = viewModel.UnitTypeName;

                    // Sensor links are dropped only on a change from limited to unlimited mode;
                    // other transitions keep the existing links.
                    if (dbEntity.SensorMode == ScenarioMeasurementGroupSensorMode.Limited && viewModel.SensorMode == ScenarioMeasurementGroupSensorMode.Unlimited)
                    {
                        // ToList loads the links so RemoveRange can mark them deleted. They are
                        // deleted in the same SaveChanges as the group's own changes.
                        var referencesToRemove = db.ScenarioMeasurementGroupSensorReferences.Where(x => x.ScenarioMeasurementGroupId == dbEntity.ID).ToList();
                        db.ScenarioMeasurementGroupSensorReferences.RemoveRange(referencesToRemove);
                    }

                    // The new mode is written only after the comparison above, because that check
                    // needs the stored mode.
                    dbEntity.SensorMode = viewModel.SensorMode;
                }

                db.SaveChanges();

                // The posted object is returned, not the tracked row. For inserts it carries the
                // generated ID.
                return viewModel;
            });
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<ScenarioMeasurementGroupMeasurand>> GetScenarioMeasurementGroupMeasurands(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // The DbSet property is found by reflection using nameof, so renaming it still
                // compiles and resolves.
                var propertyInfo = typeof(CoreDbContext).GetProperty(nameof(CoreDbContext.ScenarioMeasurementGroupMeasurands));
                // Only measurands whose group ID equals getter.EntityId are returned and
                // subscribed to.
                var response = getter.GetResponseAndSubscribe(db, propertyInfo, (Expression<Func<ScenarioMeasurementGroupMeasurand, bool>>)(m => m.ScenarioMeasurementGroupId == getter.EntityId));

                return response;
            });
        }

        [HttpPost]
        public ApiResponse<ObservableResponse<ScenarioMeasurementGroupSensorReference>> GetScenarioMeasurementGroupSensorReferences(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var propertyInfo = typeof(CoreDbContext).GetProperty(nameof(CoreDbContext.ScenarioMeasurementGroupSensorReferences));
                // Same pattern as the measurands list, applied to sensor links: rows are filtered
                // by group ID and subscribed through the getter.
                var response = getter.GetResponseAndSubscribe(db, propertyInfo, (Expression<Func<ScenarioMeasurementGroupSensorReference, bool>>)(m => m.ScenarioMeasurementGroupId == getter.EntityId));

                return response;
            });
        }

        [HttpPost]
        public override Task<ApiResponse<Select2QueryResponse>> GetOptions(PagingRequest<ScenarioMeasurementGroup, ScenarioMeasurementGroupIndexFilter> request, CancellationToken cancellationToken)
        {
            return ApiResponseBuilder.Create(async () =>
            {
                var data = await db.ScenarioMeasurementGroups.Page(request).Execute(cancellationToken).ConfigureAwait(false);

                // more tells Select2 whether another page exists. For example, with 45 total rows,
                // skip 20 and take 20, 45 > 40 gives true. With skip 40, 45 > 60 gives false.
                var response = new Select2QueryResponse
                {
                    more = data.TotalResultsCount > request.Skip + request.Take,
                    results = data.Items.Select(m => GetOption(m))
                };

                return response;
            });
        }

        /// <summary>
        /// The group's Name becomes the option text and its ID becomes the option id.
        /// </summary>
        [HttpPost]
        protected override Select2Option GetOption(ScenarioMeasurementGroup m)
        {
            return new Select2Option
            {
                text = m.Name,
                id = m.ID
            };
        }
    }
}
