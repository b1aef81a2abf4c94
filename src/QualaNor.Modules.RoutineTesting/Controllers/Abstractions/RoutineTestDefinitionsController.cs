/*
 * Serves the API for one concrete subtype of routine test definition: reading single definitions,
 * their field definitions and failure conditions, saving them, paging them and listing them as
 * select options. Every query starts from DbSet, which narrows the shared definitions table to
 * TRoutineTestDefinition. Save either adds a new graph or loads the tracked entity with its
 * children and merges the incoming view model into it through UpdateEntity before one SaveChanges
 * call. The paging helper projects definitions into row view models and subscribes to the entity
 * types whose changes alter those rows.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

using QualaNor.Core;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.Extensions;

using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Modules.RoutineTesting.Utils;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Modules.RoutineTesting.Controllers.Abstractions {
    public abstract class RoutineTestDefinitionsController<TRoutineTestDefinition, TRoutineTestDefinitionIndexFilter> : Select2OptionsApiController<TRoutineTestDefinition, TRoutineTestDefinitionIndexFilter>
        where TRoutineTestDefinition : QualaNor.Core.DbModels.RoutineTesting.Abstractions.RoutineTestDefinition
        where TRoutineTestDefinitionIndexFilter : IndexFilter<TRoutineTestDefinition>, ISearchFilter {

        private readonly AssetStateManager assetStateManager;

        public RoutineTestDefinitionsController(
            CoreDbContext dbContext,

            AssetStateManager assetStateManager
        ) : base(dbContext) {

            this.assetStateManager = assetStateManager;
        }

        /// <summary>
        /// Restricting the shared set by OfType keeps every base-class and local query on this
        /// subtype only.
        /// </summary>
        protected override IQueryable<TRoutineTestDefinition> DbSet => db.RoutineTestDefinitions.OfType<TRoutineTestDefinition>();


        /// <summary>
        /// getter.EntityId is read as a routine test definition ID; the selector, the filter and
        /// the context all go to GetResponseAndSubscribe.
        /// </summary>
        [HttpPost]
        public ApiResponse GetFieldDefinitions(ApiObservableGetter getter) => ApiResponseBuilder.Create(
            () => getter.GetResponseAndSubscribe(
                db,
                m => m.RoutineTestFieldDefinitions,
                m => m.RoutineTestDefinitionId == getter.EntityId
            )
        );

        /// <summary>
        /// Unlike GetFieldDefinitions, getter.EntityId here is a field definition ID, and the
        /// matching custom field values are returned as failure conditions.
        /// </summary>
        [HttpPost]
        public ApiResponse GetFailureConditions(ApiObservableGetter getter) => ApiResponseBuilder.Create(
            () => getter.GetResponseAndSubscribe(
                db,
                m => m.CustomFieldValues,
                m => m.RoutineTestFieldDefinitionId == getter.EntityId
            )
        );

        public override ApiResponse<ObservableResponse<TRoutineTestDefinition>> GetOne(
            ApiObservableGetter getter
        ) => ApiResponseBuilder.Create(
            () => {

                // The context flag is turned on for this query and reset below, so later queries
                // on the same context are filtered again.
                db.IncludeDeleted = true;

                // Loads the full graph the editor needs: asset type links with their asset types,
                // plus field definitions with their custom field definitions and failure
                // conditions.
                var entity = DbSet
                    .Include(m => m.AssetTypes)
                        .ThenInclude(m => m.AssetType)
                    .Include(m => m.RoutineTestFieldDefinitions)
                        .ThenInclude(m => m.CustomFieldDefinition)
                    .Include(m => m.RoutineTestFieldDefinitions)
                        .ThenInclude(m => m.FailureConditions)
                    .OfType<TRoutineTestDefinition>()
                    .Where(m => m.ID == getter.EntityId);

                var response = new ObservableResponse<TRoutineTestDefinition>(Guid.Empty, entity);

                db.IncludeDeleted = false;

                return response;
            }
        );

        [HttpPost]
        public ApiResponse Save(TRoutineTestDefinition viewModel) => ApiResponseBuilder.Create(() => {

            // Each link gets its AssetType navigation resolved from AssetTypeId; an ID with no
            // matching asset type leaves the navigation null.
            foreach (var assetType in viewModel.AssetTypes) {
                assetType.AssetType = db.AssetTypes
                    .FirstOrDefault(m => m.ID == assetType.AssetTypeId);
            }

            // An empty ID marks a new definition; the generated ID is stamped on every asset type
            // link before Add so the links point at the new row.
            if (viewModel.ID == Guid.Empty) {
                viewModel.ID = Guid.NewGuid();

                foreach (var assetType in viewModel.AssetTypes) {
                    assetType.RoutineTestDefinitionId = viewModel.ID;
                }

                db.RoutineTestDefinitions.Add(viewModel);
            }
            else {
                // An existing definition is loaded with the same graph as GetOne so UpdateEntity
                // can compare stored children with incoming ones; First throws when no row has
                // this ID.
                var dbEntity = db.RoutineTestDefinitions
                    .OfType<TRoutineTestDefinition>()
                    .Include(m => m.AssetTypes)
                        .ThenInclude(m => m.AssetType)
                    .Include(m => m.RoutineTestFieldDefinitions)
                        .ThenInclude(m => m.CustomFieldDefinition)
                    .Include(m => m.RoutineTestFieldDefinitions)
                        .ThenInclude(m => m.FailureConditions)
                    .First(m => m.ID == viewModel.ID);

                UpdateEntity(dbEntity, viewModel);
            }

            // The failure state is set on the view model only when FailureStateId has a value, and
            // First throws if that state does not exist; the stored entity receives only
            // FailureStateId, copied in UpdateEntity.
            viewModel.FailureState = viewModel.FailureStateId.HasValue ? db.AssetStates.First(m => m.ID == viewModel.FailureStateId) : null;

            db.SaveChanges();
        });

        /// <summary>
        /// Copies the scalar fields, syncs asset type links and merges field definitions; being
        /// virtual, it lets subclasses also copy fields of their own subtype.
        /// </summary>
        protected virtual void UpdateEntity(
            TRoutineTestDefinition dbEntity,
            TRoutineTestDefinition viewModel
        ) {
            dbEntity.Name = viewModel.Name;
            dbEntity.Code = viewModel.Code;
            dbEntity.Description = viewModel.Description;
            dbEntity.Interval = viewModel.Interval;
            dbEntity.EarlyRenewalPeriod = viewModel.EarlyRenewalPeriod;
            dbEntity.FailureStateId = viewModel.FailureStateId;
            dbEntity.IsEnabled = viewModel.IsEnabled;

            #region Asset Types

            // Links whose AssetTypeId is absent from the incoming model are removed from the
            // navigation and from the join set; with stored {A, B} and incoming {B, C}, A is
            // removed here and C is added in the next loop.
            foreach(
                var assetType in dbEntity.AssetTypes
                    .Except(
                        viewModel.AssetTypes,
                        m => m.AssetTypeId
                    )
                    .Reverse()
            ) {
                dbEntity.AssetTypes.Remove(assetType);

                db.AssetTypeRoutineTestDefinitionRelationships
                    .Remove(assetType);
            }

            // Incoming links whose AssetTypeId is not yet stored are added to the tracked
            // collection.
            foreach(
                var assetType in viewModel.AssetTypes
                    .Except(
                        dbEntity.AssetTypes,
                        m => m.AssetTypeId
                    )
                    .Reverse()
            ) {
                dbEntity.AssetTypes.Add(assetType);
            }

            #endregion Asset Types

            #region Field Definitions

            // The lambda receives a stored field definition paired with its incoming counterpart
            // and merges IsFailing, the failure conditions and the custom field definition.
            db.RoutineTestFieldDefinitions
                .UpdateCollection(
                    dbEntity.RoutineTestFieldDefinitions,
                    viewModel.RoutineTestFieldDefinitions,
                    (oldDefinition, newDefinition) => {

                        oldDefinition.IsFailing = newDefinition.IsFailing;

                        foreach(var failureCondition in newDefinition.FailureConditions) {
                            // Clears the navigation on each incoming condition before the merge,
                            // so the condition does not carry the incoming definition object with
                            // it.
                            failureCondition.CustomFieldDefinition = null;
                        }

                        db.CustomFieldValues
                            .UpdateCollection(
                                oldDefinition.FailureConditions,
                                newDefinition.FailureConditions,
                                (oldFailureCondition, newFailureCondition) => {
                                    // A matched condition is given a fresh ID and swapped in
                                    // through db.Replace rather than having its values copied onto
                                    // the stored row.
                                    newFailureCondition.ID = Guid.NewGuid();

                                    db.Replace(
                                        oldFailureCondition,
                                        newFailureCondition
                                    );
                                }
                            );

                        oldDefinition.CustomFieldDefinition.Update(
                            newDefinition.CustomFieldDefinition
                        );
                    }
                );

            #endregion Field Definitions
        }

        protected Task<ApiResponse<PagingResponse<TRoutineTestDefinitionIndexRowViewModel>>> GetFilteredRoutineTestDefinition<TRoutineTestDefinitionIndexRowViewModel>(
            PagingRequest<TRoutineTestDefinition, TRoutineTestDefinitionIndexFilter> request,
            CancellationToken cancellationToken
        ) where TRoutineTestDefinitionIndexRowViewModel : RoutineTestDefinitionIndexRowViewModel<TRoutineTestDefinition>, new() {

            // Builds the projected, paged query from whatever context BuildDbQuery passes in.
            PagingQueryable<TRoutineTestDefinitionIndexRowViewModel> SelectIndexRowViewModel(
                CoreDbContext dbContext
            ) {

                // Page(request) is applied before Select; each row holds the definition, the asset
                // types taken from its link rows, and its failure state.
                var assetTypes = dbContext.RoutineTestDefinitions
                    .OfType<TRoutineTestDefinition>()
                    .Include(m => m.AssetTypes)
                        .ThenInclude(m => m.AssetType)
                    .Page(request)
                    .Select(m => new TRoutineTestDefinitionIndexRowViewModel {
                        RoutineTestDefinition = m,
                        AssetTypes = m.AssetTypes.Select(a => a.AssetType).ToArray(),
                        FailureState = m.FailureState
                    });

                return assetTypes;
            }

            // Subscribes to definitions, asset type links and asset types, the three entity types
            // shown in each row.
            return ApiResponseBuilder.Create(
                async () => await this.BuildDbQuery(
                    SelectIndexRowViewModel
                ).Subscribe<QualaNor.Core.DbModels.RoutineTesting.Abstractions.RoutineTestDefinition>()
                 .Subscribe<QualaNor.Core.DbModels.AssetTypeRoutineTestDefinitionRelationship>()
                 .Subscribe<QualaNor.SensorTypes.AssetType>()
                 .Execute(cancellationToken)
                 .ConfigureAwait(false)
            );
        }

        /// <summary>
        /// Text falls back to Code when Name is null or empty; for example, Name "" and Code "RT-1"
        /// give the text "RT-1".
        /// </summary>
        protected override Select2Option GetOption(TRoutineTestDefinition item) => new() {
            id = item.ID,
            text = !string.IsNullOrEmpty(item.Name) ? item.Name : item.Code
        };
    }
}
