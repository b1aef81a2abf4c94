/*
 * Exposes HTTP POST endpoints for reading, creating, updating and voiding routine test results of
 * one subtype, plus a paged listing helper for derived controllers. SaveNew and SaveExisting each
 * check the ID, then hand off to SaveItem. SaveItem attaches custom field definitions, asks the
 * state manager and expiry calculator for derived values, and then either inserts the result or
 * merges it into the stored one. Merging goes through UpdateEntity, which refuses to touch a
 * stored result that is no longer in progress and reconciles its field values by ID.
 * ChangeExpiryDate and VoidRoutineTestResultRecord each write one column directly and bypass that
 * path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.RoutineTesting.Models.Filters.Abstractions;
using QualaNor.Modules.RoutineTesting.Resources;
using QualaNor.Modules.RoutineTesting.Utils;
using QualaNor.SensorTypes.CustomFields.Abstractions;

namespace QualaNor.Modules.RoutineTesting.Controllers.Abstractions
{
    /// <summary>
    /// Base controller for routine test results. 
    /// </summary>
    public abstract class RoutineTestResultsController<TEntity> : ApiController<TEntity>
      where TEntity : RoutineTestResult
    {
        /// <summary>
        /// Authentication context of the caller, read by SaveNew to decide whether to stamp the
        /// user ID.
        /// </summary>
        protected readonly IAuthContext auth;

        /// <summary>
        /// Utility class which sets the appropriate status on routine test results
        /// </summary>
        private readonly AssetStateManager _assetStateManager;

        /// <summary>
        /// Utility class which calculates the expiry date for routine test results
        /// </summary>
        private readonly RoutineTestExpiryDateCalculator _expiryDateCalculator;

        protected RoutineTestResultsController(CoreDbContext dbContext, 
            AssetStateManager assetStateManager, RoutineTestExpiryDateCalculator expiryDateCalculator,
            IAuthContext authcontext) : base(dbContext)
        {
            _assetStateManager = assetStateManager;
            _expiryDateCalculator = expiryDateCalculator;
            this.auth = authcontext;
        }

        /// <summary>
        /// Narrows the shared result table to rows of the TEntity subtype.
        /// </summary>
        protected IQueryable<TEntity> DbSet => db.RoutineTestResults.OfType<TEntity>();


        /// <summary>
        /// Returns the field values whose RoutineTestResultId equals getter.EntityId, through the
        /// getter's own response-and-subscribe call.
        /// </summary>
        [HttpPost]
        public ApiResponse GetFieldValues(ApiObservableGetter getter) =>
          ApiResponseBuilder
            .Create(() => getter.GetResponseAndSubscribe(db, m => m.RoutineTestFieldValues, m => m.RoutineTestResultId == getter.EntityId));

        [HttpPost]
        public ApiResponse ChangeExpiryDate(TEntity viewModel) =>
          ApiResponseBuilder
            .Create(() =>
            {
                // Only the expiry date is copied from the posted model, with no state check and no
                // recalculation, so the posted date is stored as given. First throws if no stored
                // result has the posted ID.
                var dbTestResult = db.RoutineTestResults.First(m => m.ID == viewModel.ID);
                dbTestResult.ExpiryDate = viewModel.ExpiryDate;
                db.SaveChanges();
                return dbTestResult;
            });

        [HttpPost]
        public ApiResponse VoidRoutineTestResultRecord(Guid id) =>
          ApiResponseBuilder
            .Create(() =>
            {
                var dbModel = db.RoutineTestResults.FirstOrDefault(m => m.ID == id);

                // The state is set to Voided whatever it was before, and no other column changes.
                dbModel.State = RoutineTestResultState.Voided;

                db.SaveChanges();
            });


        [HttpPost]
        public ApiResponse SaveExisting(TEntity viewModel)
        {
            // An empty ID would make SaveItem insert instead of update, so it is rejected here.
            if (viewModel.ID == Guid.Empty)
                throw new NotSupportedException("Routine test results must already exist to be modified using RoutineTestResultsController.SaveExisting.");

            return ApiResponseBuilder
            .Create(() =>
            {
                return this.SaveItem(viewModel);
            });
        }

        //Special controller to receive completed check sheets from the front-end
        [HttpPost]
        public virtual ApiResponse SaveNew(TEntity viewModel)
        {
            // A set ID would make SaveItem take the update branch, so new results must arrive
            // without one.
            if (viewModel.ID != Guid.Empty)
                throw new NotSupportedException("Routine test results must be new to be added using RoutineTestResultsController.SaveNew.");

            /* Copy user ID */
            if (!viewModel.UserId.HasValue && auth.AccessType == AccessType.User && !auth.IsSystemAdmin)
            {
                // The caller's ID is filled in only when the model carries none and the caller is
                // a plain user account. For example, a system administrator or a non-user access
                // type leaves UserId null.
                viewModel.UserId = auth.Id;
            }

            return ApiResponseBuilder
                .Create(() =>
                {
                    return this.SaveItem(viewModel);
                });
        }

        protected virtual RoutineTestResult SaveItem(TEntity viewModel)
        {
            // Checked first, so no database work is done for a result without a definition.
            if (viewModel.RoutineTestDefinitionId == Guid.Empty)
                throw new InvalidOperationException(LocalizedText.RoutineTestResult_Exception_MissingRoutineTestDefinition);

            // Load custom field definitions which are not included in the view model
            foreach (var routineTestFieldValue in viewModel.RoutineTestFieldValues)
            {
                // The incoming model carries only the definition ID, so each definition is fetched
                // with one query per field value. First throws if an ID has no stored definition.
                routineTestFieldValue.CustomFieldValue.CustomFieldDefinition = db.CustomFieldDefinitions.First(m => m.ID == routineTestFieldValue.CustomFieldValue.CustomFieldDefinitionId);
            }

            // State is assigned before the expiry date, so the calculator receives the model with
            // its new state already set.
            viewModel.State = _assetStateManager.GetState(viewModel);
            viewModel.ExpiryDate = _expiryDateCalculator.GetExpiryDate(viewModel);

            if (viewModel.ID == Guid.Empty)
            {
                // The key is generated here rather than by the caller, which SaveNew enforces by
                // requiring an empty ID.
                viewModel.ID = Guid.NewGuid();

                var result = db.RoutineTestResults.Add(viewModel);
                db.SaveChanges();
                return result.Entity;
            }
            else
            {
                // Field values, their custom values and definitions are loaded eagerly, so
                // UpdateEntity can compare and remove them in memory.
                var dbEntity = db.RoutineTestResults
                    .Include(m => m.RoutineTestFieldValues).ThenInclude(m => m.CustomFieldValue).ThenInclude(m => m.CustomFieldDefinition)
                    .First(m => m.ID == viewModel.ID);

                // The cast assumes the stored row is a TEntity; a row of another subtype throws
                // InvalidCastException.
                UpdateEntity((TEntity)dbEntity, viewModel);
              
                db.SaveChanges();
                return dbEntity;
            }

        }

        protected virtual void UpdateEntity(TEntity dbEntity, TEntity viewModel)
        {
            // The stored state is checked, not the newly derived one, so only results still
            // InProgress in the database can be edited.
            if (dbEntity.State != RoutineTestResultState.InProgress)
            {
                throw new InvalidOperationException("A completed test result cannot be modified.");
            }

            dbEntity.Timestamp = viewModel.Timestamp;
            dbEntity.RoutineTestDefinitionId = viewModel.RoutineTestDefinitionId;
            dbEntity.AssetId = viewModel.AssetId;
            dbEntity.State = viewModel.State;
            dbEntity.ExpiryDate = viewModel.ExpiryDate;
            dbEntity.UserId = viewModel.UserId;

            /* Delete removed routine test field values */
            foreach (var removedRoutineTestFieldValue in dbEntity.RoutineTestFieldValues
                .Except(viewModel.RoutineTestFieldValues, m => m.ID).Reverse())
            {
                // Reverse buffers the whole difference first, so removing from the collection
                // inside the loop does not disturb its enumeration. Stored values whose ID is
                // absent from the model are detached from the parent and deleted from their table.
                dbEntity.RoutineTestFieldValues.Remove(removedRoutineTestFieldValue);
                this.db.RoutineTestFieldValues.Remove(removedRoutineTestFieldValue);
            }

            /* Update routine test field values */
            foreach (var join in dbEntity.RoutineTestFieldValues.Join(viewModel.RoutineTestFieldValues, m => m.ID, m => m.ID, (m, n) => new { DbFieldValue = m, ViewModelFieldValue = n }).Reverse())
            {
                // Values present on both sides are paired by ID. The incoming one gets fresh IDs
                // for itself and its custom field value, and db.Replace swaps it in for the stored
                // one. For stored {A,B} and incoming {B,C}, A was deleted above and B is paired
                // here.
                join.ViewModelFieldValue.ID = Guid.NewGuid();
                join.ViewModelFieldValue.CustomFieldValue.ID = Guid.NewGuid();
                this.db.Replace(join.DbFieldValue, join.ViewModelFieldValue);
            }

            /* Add new routine test field values */
            foreach (var newRoutineTestFieldValue in viewModel.RoutineTestFieldValues.Except(
                dbEntity.RoutineTestFieldValues, m => m.ID).Reverse())
            {
                // Incoming values whose ID matches no stored value are attached to the parent, so
                // they are inserted on the next SaveChanges. This runs after the pairing loop has
                // reassigned incoming IDs.
                dbEntity.RoutineTestFieldValues.Add(newRoutineTestFieldValue);
            }
        }
        /// <summary>
        /// Pages the subtype's results by request before projecting, so rows are built for only one
        /// page. Each row carries the result with its definition, asset and user, and a probe only
        /// when the result is a CalibrationResult. The query is subscribed for TEntity, Asset and
        /// RoutineTestDefinition before it runs with the cancellation token.
        /// </summary>
        protected Task<ApiResponse<PagingResponse<RoutineTestResultRowViewModel>>> GetFilteredRoutineTestResult<TFilter>(PagingRequest<TEntity, TFilter> request,
          CancellationToken cancellationToken) where TFilter : RoutineTestResultIndexFilter<TEntity> =>
          ApiResponseBuilder
            .Create(async () =>
                await this.BuildDbQuery(dbContext => dbContext.RoutineTestResults.OfType<TEntity>().Page(request)
                    .Select(m => new RoutineTestResultRowViewModel()
                    {
                        RoutineTestResult = m,
                        RoutineTestDefinition = m.RoutineTestDefinition,
                        Asset = m.Asset,
                        Probe = m is CalibrationResult ? (m as CalibrationResult).Probe : null,
                        User = m.User,
                    })
                )
                .Subscribe<TEntity>()
                    .Subscribe<Asset>()
                    .Subscribe<RoutineTestDefinition>()
                .Execute(cancellationToken).ConfigureAwait(false));
    
    
  }
}
