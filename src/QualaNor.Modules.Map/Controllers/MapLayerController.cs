/*
 * Serves map layers through the base options controller: a paged, filtered listing, an unpaged
 * filtered list, an insert-or-update Save, and a conversion of each layer into an id and text
 * option, all working on the context passed to the base constructor.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Map.Models.Filters;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Database;
using QualaNor.Core.DbQuerying;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Modules.Map.Controllers
{
    public class MapLayerController : Select2OptionsApiController<MapLayer, MapLayerIndexFilter>
    {
        protected override IQueryable<MapLayer> DbSet => db.MapLayers;

        public MapLayerController(CoreDbContext dbContext)
            : base(dbContext)
        {
        }

        /// <summary>
        /// Pages the MapLayers set by the request, wraps each layer in a row view model, then runs
        /// the query through the Subscribe and Execute chain with the caller's cancellation token,
        /// and ApiResponseBuilder.Create wraps the awaited result.
        /// </summary>
        [HttpPost]
        public Task<ApiResponse<PagingResponse<MapLayerIndexRowViewModel>>> GetFilteredMapLayers(
            PagingRequest<MapLayer, MapLayerIndexFilter> request,
            CancellationToken cancellationToken
        ) => ApiResponseBuilder.Create(async () =>
        {
            return await this
                .BuildDbQuery(dbContext => dbContext.MapLayers
                    .Page(request)
                    .Select((m) => new MapLayerIndexRowViewModel
                    {
                        MapLayer = m
                    }))
                .Subscribe<MapLayer>()
                .Execute(cancellationToken)
                .ConfigureAwait(false);
        });

        /// <summary>
        /// Every map layer the filter keeps, unpaged (as GetSensors, GetZones and GetUsers list theirs).
        /// </summary>
        [HttpPost]
        public ApiResponse<ObservableResponse<MapLayer>> GetMapLayers(MapLayerIndexFilter filter)
            => GetManyWhere(filter, filter.GetExpression());

        [HttpPost]
        public ApiResponse Save(
            MapLayer viewModel
        ) => ApiResponseBuilder.Create(() =>
        {
            // An empty ID marks a new layer, which gets a fresh GUID and is added whole; any other
            // ID must already exist, because First throws when no layer matches, and only the
            // seven fields copied below change on the stored row.
            var isNew = viewModel.ID == Guid.Empty;
            if (isNew)
            {
                viewModel.ID = Guid.NewGuid();
                db.MapLayers.Add(viewModel);
            }
            else
            {
                var model = db.MapLayers
                    .First(m => m.ID == viewModel.ID);

                model.Name = viewModel.Name;
                model.MapType = viewModel.MapType;
                model.Token = viewModel.Token;
                model.LayerId = viewModel.LayerId;
                model.IsEnabled = viewModel.IsEnabled;

                model.CustomerId = viewModel.CustomerId;
                model.FacilityId = viewModel.FacilityId;
            }

            // A single SaveChanges call commits either the insert or the field updates.
            db.SaveChanges();
        });

        /// <summary>
        /// Maps a layer to a Select2 option, with its ID as the value and its Name as the label.
        /// </summary>
        protected override Select2Option GetOption(MapLayer item) => new()
        {
            id = item.ID,
            text = item.Name
        };
    }
}
