/*
 * Serves asset state endpoints over the CoreDbContext. The Select2OptionsApiController base gets
 * its source set and id/text pairs from the DbSet and GetOption overrides. Save inserts or updates
 * a posted state and commits once. A second endpoint returns the state relationships of one asset.
 * A paged endpoint runs filtered queries through the query builder and subscribes them to
 * AssetState.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Models.Filters;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Mvc.Controllers
{
    public class AssetStatesController : Select2OptionsApiController<AssetState, AssetStateIndexFilter>
    {
        public AssetStatesController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        /// <summary>
        /// Hands the base controller the AssetStates set as its query source.
        /// </summary>
        protected override IQueryable<AssetState> DbSet
        {
            get
            {
                return db.AssetStates;
            }
        }

        [HttpPost]
        public ApiResponse Save(AssetState viewModel)
        {
            // The whole insert-or-update runs inside ApiResponseBuilder.Create, which turns the
            // action into the returned ApiResponse.
            return ApiResponseBuilder.Create(() =>
            {
                // An empty ID marks a new state, so the posted object gets a fresh Guid and is
                // itself tracked for insert.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();
                    db.AssetStates.Add(viewModel);
                }
                else
                {
                    // First throws when no stored state has the posted ID, so an unknown ID is
                    // never turned into an insert.
                    var entity = db.AssetStates.First(m => m.ID == viewModel.ID);
                    // Only these nine fields are copied onto the tracked entity; any other posted
                    // property is ignored on update.
                    entity.Name = viewModel.Name;
                    entity.Color = viewModel.Color;
                    entity.Description = viewModel.Description;
                    entity.Message = viewModel.Message;
                    entity.PreventsUse = viewModel.PreventsUse;
                    entity.IsDefault = viewModel.IsDefault;
                    entity.IsIssuedState = viewModel.IsIssuedState;
                    entity.IsDisabledState = viewModel.IsDisabledState;
                    entity.IsDetachedState = viewModel.IsDetachedState;
                }

                // One SaveChanges call commits either branch.
                db.SaveChanges();
            });
        }


        [HttpPost]
        public ApiResponse GetStatesForEntity(Sylenix.Observable.Models.ApiObservableGetter<Guid> getter)
        {
            // Reads the AssetStateRelationships rows whose AssetId equals the getter's EntityId
            // and returns them through GetResponseAndSubscribe; the cast narrows the builder
            // result to the non-generic ApiResponse.
            return (ApiResponse)ApiResponseBuilder.Create(() =>
                getter.GetResponseAndSubscribe(db, m => m.AssetStateRelationships, m => m.AssetId == getter.EntityId));
        }

        [HttpPost]
        public async Task<ApiResponse<PagingResponse<AssetState>>> GetFilteredAssetStates(PagingRequest<AssetState, AssetStateIndexFilter> request, CancellationToken cancellationToken)
        {
            return await ApiResponseBuilder.Create(async () =>
            {
                // Pages the AssetStates set by the request's paging and filter, subscribes the
                // query to AssetState, then runs it with the caller's cancellation token.
                var results = await this.BuildDbQuery(dbContext => dbContext.AssetStates.Page(request))
                        .Subscribe<AssetState>()
                        .Execute(cancellationToken)
                        .ConfigureAwait(false);
                return results; 
            });
        }

        protected override Select2Option GetOption(AssetState item)
        {
            // The option value is the state's ID and the label is its Name.
            return new Select2Option
            {
                id = item.ID,
                text = item.Name
            };
        }
    }
}
