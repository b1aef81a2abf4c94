/*
 * Serves color band configurations over HTTP POST: a paged index list, select options, live child
 * collections for bands and sensor type configs, and a save that either inserts or merges. The two
 * child readers each load a configuration with one child collection, wrap it in an observable
 * response and subscribe the caller's connection to that response. Save reconciles each child
 * collection in a fixed order: remove missing children, add new ones, then copy fields across
 * matched pairs. It finishes with a single SaveChanges.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Models.Filters;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Hubs;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Extensions;

namespace QualaNor.Modules.Map.Controllers
{
    public class ColorBandConfigurationController : Select2OptionsApiController<ColorBandConfiguration,
        ColorBandConfigurationIndexFilter>
    {
        protected override IQueryable<ColorBandConfiguration> DbSet => db.ColorBandConfigurations;

        public ColorBandConfigurationController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        [HttpPost]
        public Task<ApiResponse<PagingResponse<ColorBandConfigurationIndexRowViewModel>>>
            GetFilteredColorBandConfigurations(
                PagingRequest<ColorBandConfiguration, ColorBandConfigurationIndexFilter> request,
                CancellationToken cancellationToken)
        {
            // The query is built from the context, paged by the request, and each entity is
            // wrapped in a row view model. The chain is then subscribed for ColorBandConfiguration
            // and run with the request's cancellation token.
            return ApiResponseBuilder.Create(
                async () => await this.BuildDbQuery(dbContext =>
                        dbContext.ColorBandConfigurations
                            .Page(request)
                            .Select(m => new ColorBandConfigurationIndexRowViewModel
                            {
                                ColorBandConfiguration = m
                            })
                    )
                    .Subscribe<ColorBandConfiguration>()
                    .Execute(cancellationToken).ConfigureAwait(false)
                );
        }

        [HttpPost]
        public ApiResponse GetBands(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Include loads the bands together with the configuration in one query. First
                // throws when no configuration has the given EntityId.
                var configuration =
                    db.ColorBandConfigurations.Include(x => x.ColorBands).First(m => m.ID == getter.EntityId);

                var bands = ObservableRelationship.Resolve(configuration, m => m.ID, m => m.ColorBands);
                var response = bands.ToObservableResponse(configuration);
                // The connection is subscribed under the response's ID with
                // CancellationToken.None, so the subscription call is not tied to the HTTP request
                // being aborted.
                CollectionChangedHub.Subscribe(getter.ConnectionId, response.ID, CancellationToken.None);
                return response;
            });
        }

        [HttpPost]
        public ApiResponse GetSensorTypeConfigs(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(() =>
                    {
                        // This follows the same steps as GetBands, but for sensor type configs.
                        var configuration = db.ColorBandConfigurations.Include(x=> x.ColorBandSensorTypeConfigs)
                            .First(m => m.ID == getter.EntityId);

                        var sensorTypeConfigs =
                            ObservableRelationship.Resolve(configuration, m => m.ID, m => m.ColorBandSensorTypeConfigs);
                        var response = sensorTypeConfigs.ToObservableResponse(configuration);
                        CollectionChangedHub.Subscribe(getter.ConnectionId, response.ID, CancellationToken.None);
                        return response;
                    }
                );
        }

        [HttpPost]
        public ApiResponse Save(ColorBandConfiguration viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // An empty ID marks a new configuration. It gets a fresh Guid, and the incoming
                // object is added to the context together with its children.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();
                    db.ColorBandConfigurations.Add(viewModel);
                }
                else
                {
                    // For an existing configuration, both child collections are loaded so they can
                    // be compared by ID with the incoming lists.
                    var colorBandConfiguration =
                        db.ColorBandConfigurations
                            .Include(x => x.ColorBands)
                            .Include(x => x.ColorBandSensorTypeConfigs)
                            .First(m => m.ID == viewModel.ID);

                    colorBandConfiguration.Name = viewModel.Name;
                    colorBandConfiguration.UnitType = viewModel.UnitType;
                    colorBandConfiguration.CustomerId = viewModel.CustomerId;
                    colorBandConfiguration.FacilityId = viewModel.FacilityId;

                    // Bands whose ID is missing from the incoming list are removed from the
                    // collection and also from the set, so the row is deleted and not only
                    // detached. Reverse buffers the sequence before the loop edits the collection
                    // it came from.
                    foreach (var color in colorBandConfiguration.ColorBands.Except(viewModel.ColorBands, m => m.ID)
                        .Reverse())
                    {
                        colorBandConfiguration.ColorBands.Remove(color);
                        db.ColorBands.Remove(color);
                    }

                    // Incoming bands not yet present are added. Example: stored IDs {A, B} and
                    // incoming {B, C}; A was removed above, C is added here, and the result is {B,
                    // C}.
                    foreach (var color in viewModel.ColorBands.Except(colorBandConfiguration.ColorBands, m => m.ID)
                        .Reverse())
                    {
                        colorBandConfiguration.ColorBands.Add(color);
                    }

                    // After these two steps the stored and incoming lists hold the same IDs. The
                    // join pairs the stored B with the incoming B, and C with itself. Each pair
                    // copies the incoming foreign key, threshold and color onto the tracked band.
                    var colorPairs = colorBandConfiguration.ColorBands.FullOuterJoin(viewModel.ColorBands,
                        m => m.ID, m => m.ID,
                        (m, n) => new
                        {
                            OldItem = m,
                            NewItem = n
                        });

                    foreach (var colorPair in colorPairs)
                    {
                        colorPair.OldItem.ColorBandConfigurationId = colorPair.NewItem.ColorBandConfigurationId;
                        colorPair.OldItem.ThresholdValue = colorPair.NewItem.ThresholdValue;
                        colorPair.OldItem.Color = colorPair.NewItem.Color;
                    }

                    // Sensor type configs go through the same remove, add and copy steps as the
                    // bands.
                    foreach (var configs in colorBandConfiguration.ColorBandSensorTypeConfigs
                        .Except(viewModel.ColorBandSensorTypeConfigs, m => m.ID)
                        .Reverse())
                    {
                        colorBandConfiguration.ColorBandSensorTypeConfigs.Remove(configs);
                        db.ColorBandSensorTypeConfigs.Remove(configs);
                    }

                    foreach (var configs in viewModel.ColorBandSensorTypeConfigs
                        .Except(colorBandConfiguration.ColorBandSensorTypeConfigs, m => m.ID)
                        .Reverse())
                    {
                        colorBandConfiguration.ColorBandSensorTypeConfigs.Add(configs);
                    }


                    var sensorTypeConfigPairs = colorBandConfiguration.ColorBandSensorTypeConfigs.FullOuterJoin(
                        viewModel.ColorBandSensorTypeConfigs,
                        m => m.ID, m => m.ID,
                        (m, n) => new
                        {
                            OldItem = m,
                            NewItem = n
                        });

                    foreach (var configPair in sensorTypeConfigPairs)
                    {
                        configPair.OldItem.ColorBandConfigurationId = configPair.NewItem.ColorBandConfigurationId;
                        configPair.OldItem.SensorTypeId = configPair.NewItem.SensorTypeId;
                        configPair.OldItem.MeasurementName = configPair.NewItem.MeasurementName;
                    }
                    
                }

                // This runs for both branches, so an insert or a merge is written in one
                // SaveChanges call.
                db.SaveChanges();
            });
        }

        /// <summary>
        /// Each configuration becomes a select option, with its ID as the value and its Name as the
        /// shown text.
        /// </summary>
        protected override Select2Option GetOption(ColorBandConfiguration item)
        {
            return new Select2Option
            {
                id = item.ID,
                text = item.Name
            };
        }
    }
}
