/*
 * Serves radioactive source assets through a generic asset controller. It lists them as Select2
 * options indented by their depth in the parent chain, pages filtered index rows, splits a
 * daughter source off a single-nuclide parent, and returns observable nuclide relationships.
 * Saving merges edits into the tracked entity. That merge syncs the nuclide rows and pulls routine
 * test expiry dates back when the dates or working life change. GetOptions loads two parent levels
 * so that GetOption can count ancestors and the default sort can group children under their
 * parents.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Linq;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.MeltaVio.Services;
using QualaNor.Modules.Responses;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Models;

namespace QualaNor.Mvc.Controllers
{
    public class RadioactiveSourcesController : Abstractions.AssetsController<RadioactiveSource,
        QualaNor.Mvc.Models.Filters.RadioactiveSourceIndexFilter>
    {
        public RadioactiveSourcesController(CoreDbContext dbContext, BatchMoveRecordManager batchMoveRecordManager, LabelPrinterManager labelPrinterManager)
            : base(dbContext, batchMoveRecordManager, labelPrinterManager)
        {
        }

        /// <summary>
        /// Every query in this controller starts here, narrowing the shared Assets set to the
        /// RadioactiveSource subtype.
        /// </summary>
        protected override IQueryable<RadioactiveSource> DbSet => db.Assets.OfType<RadioactiveSource>();

        protected override Select2Option GetOption(RadioactiveSource item)
        {
            // Counts ancestors by following Parent until null, so it sees only as many levels as
            // the query loaded.
            int parents = 0;
            var parent = item.Parent;
            while (parent is not null)
            {
                parents++;
                parent = parent.Parent;
            }

            // Depth 0 gives no prefix, depth 1 gives "--> ", and depth 2 gives "------> " (one
            // "----" plus "--> ").
            string dashes = parents == 0 ? "" : Enumerable.Repeat("----", parents - 1).StringJoin("") + "--> ";

            var text = string.IsNullOrEmpty(dashes) ? item.FullName : dashes + item.FullName;
            var option = new Select2Option
            {
                id = item.ID,
                text = text
            };

            return option;
        }

        public override Task<ApiResponse<Select2QueryResponse>> GetOptions(PagingRequest<RadioactiveSource, QualaNor.Mvc.Models.Filters.RadioactiveSourceIndexFilter> request, CancellationToken cancellationToken)
        {
            return ApiResponseBuilder.Create<Select2QueryResponse>(async () =>
            {
                // Two Include levels let both GetOption and the default ordering reach the
                // grandparent.
                IQueryable<RadioactiveSource> query = DbSet.Include(m => m.Parent).ThenInclude(m => m.Parent);
                if (request.OrderBy is null)
                {
                    // The sort key joins grandparent, parent and own name with spaces, so a child
                    // sorts as "Rack Vial" right after its parent "Rack".
                    query = query.OrderBy(m => m.Parent != null && m.Parent.Parent != null
                        ? m.Parent.Parent.FullName + " " + m.Parent.FullName + " " + m.FullName
                        : m.Parent != null
                            ? m.Parent.FullName + " " + m.FullName
                            : m.FullName);
                }

                var page = await query.Page(request).Execute(cancellationToken).ConfigureAwait(false);
                // more tells Select2 that rows remain past this page; for example, 45 results with
                // Skip 20 and Take 20 give 45 > 40, so more is true.
                var returnValue = new Select2QueryResponse()
                {
                    more = page.TotalResultsCount > request.Skip + request.Take,
                    results = page.Items.Select(m => GetOption(m))
                };

                return returnValue;
            });
        }

        [HttpPost]
        public Task<ApiResponse<PagingResponse<RadioactiveSourceIndexRowViewModel>>> GetFilteredRadioactiveSources(
            PagingRequest<RadioactiveSource, Models.Filters.RadioactiveSourceIndexFilter> request, CancellationToken cancellationToken)
        {
            return GetFilteredAssets<RadioactiveSourceIndexRowViewModel>(request, cancellationToken);
        }

        [HttpPost]
        public ApiResponse SaveDaughterSource(RadioactiveSourceDaughterSourceRequest viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // First throws when no source has the requested ParentId, before any validation
                // runs.
                var parent = DbSet.Include(m => m.Nuclides).ThenInclude(m => m.Nuclide).First(m => m.ID == viewModel.ParentId);
                // Together with the next check, this keeps PartCount positive and strictly below
                // Total, so the split ratio lies between 0 and 1.
                if (viewModel.PartCount <= 0 || viewModel.Total <= 0)
                {
                    throw new InvalidOperationException(Resources.LocalizedText.RadioactiveSource_Exception_DaughterSourcePartsCountOrTotalInvalid);
                }

                if (viewModel.PartCount >= viewModel.Total)
                {
                    throw new InvalidOperationException(Resources.LocalizedText.RadioactiveSource_Exception_DaughterSourcePartsCountOrTotalRatioInvalid);
                }

                // The split is defined for one nuclide only; a parent with several is rejected.
                if (parent.Nuclides.Count() > 1)
                {
                    throw new InvalidOperationException(Resources.LocalizedText.RadioactiveSource_Exception_DaughterSourceParentHasMultipleNuclides);
                }

                // A JSON round trip yields a detached copy of the parent and its loaded nuclides;
                // the fresh ID makes the context insert it as a new asset.
                var serialized = JsonConvert.SerializeObject(parent);
                var daughter = JsonConvert.DeserializeObject<RadioactiveSource>(serialized);
                daughter.ID = Guid.NewGuid();
                // The serial number is shared with the parent, while the unique code comes from
                // the request.
                daughter.SerialNo = parent.SerialNo;
                daughter.UniqueCode = viewModel.UniqueCode;
                daughter.ParentId = viewModel.ParentId;

                var parentNuclide = parent.Nuclides.FirstOrDefault();
                var ratio = viewModel.PartCount / viewModel.Total;

                var parentActivity = parentNuclide.InitialActivity;
                // With a ratio of 0.25 and a parent activity of 100, the daughter gets 25.
                var daughterActivity = parentActivity * ratio;

                var daughterNuclide = new RadioactiveSourceNuclideRelationship
                {
                    Nuclide = parentNuclide.Nuclide,
                    NuclideId = parentNuclide.NuclideId,
                    InitialActivity = daughterActivity
                };

                daughter.Nuclides.Add(daughterNuclide);
                db.Assets.Add(daughter);

                // The parent keeps the remainder (75 in that example), so the total initial
                // activity is conserved across the split.
                var residualActivity = parentActivity - daughterActivity;
                parentNuclide.InitialActivity = residualActivity;

                // One SaveChanges stores the new daughter and the reduced parent activity
                // together.
                db.SaveChanges();
            });
        }

        [HttpPost]
        public ApiResponse GetNuclides(ApiObservableGetter getter)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // Subscribes the caller to nuclide relationship rows whose RadioactiveSourceId
                // matches the getter's entity.
                var response = getter.GetResponseAndSubscribe(db, m => m.RadioactiveSourceNuclideRelationships, m => m.RadioactiveSourceId == getter.EntityId);
                return response;
            });
        }

        [HttpPost]
        public Task<ApiResponse> SaveRange(RadioactiveSourceSaveRangeRequest request)
        {
            return SaveRange(request, false);
        }

        [HttpPost]
        public new Task<ApiResponse> SaveBatch(RadioactiveSourceSaveBatchRequest request)
        {
            return base.SaveBatch(request);
        }

        [HttpPost]
        public new Task<ApiResponse> Save(RadioactiveSourceSaveRequest request)
        {
            return base.Save(request);
        }

        protected override void UpdateEntity(RadioactiveSource dbEntity, RadioactiveSource viewModel)
        {
            // The flag is computed before any field is copied, because afterwards the old and new
            // values would compare equal.
            bool shouldCascadeExpiryToRoutineTesting =
                dbEntity.EffectiveExpiryDate != viewModel.EffectiveExpiryDate ||
                dbEntity.ManufactureDate != viewModel.ManufactureDate ||
                dbEntity.WorkingLifeYears != viewModel.WorkingLifeYears ||
                dbEntity.WorkingLifeEndDateOverride != viewModel.WorkingLifeEndDateOverride;

            base.UpdateEntity(dbEntity, viewModel);

            dbEntity.InitialActivityDate = viewModel.InitialActivityDate;
            dbEntity.Form = viewModel.Form;
            dbEntity.WorkingLifeYears = viewModel.WorkingLifeYears;
            dbEntity.ManufactureDate = viewModel.ManufactureDate;
            dbEntity.IsHighActivitySealedSource = viewModel.IsHighActivitySealedSource;
            dbEntity.IsRegistrationRequired = viewModel.IsRegistrationRequired;
            dbEntity.Owner = viewModel.Owner;
            dbEntity.RegistrationDetails = viewModel.RegistrationDetails;
            dbEntity.ParentId = viewModel.ParentId;

            // Relationships whose NuclideId is absent from the request are detached from the
            // source and also removed from their set, so the rows are deleted rather than just
            // unlinked.
            foreach (var remove in dbEntity.Nuclides.Except(viewModel.Nuclides, m => m.NuclideId).Reverse())
            {
                dbEntity.Nuclides.Remove(remove);
                db.RadioactiveSourceNuclideRelationships.Remove(remove);
            }

            // Nuclides present only in the request are attached as new relationships.
            foreach (var add in viewModel.Nuclides.Except(dbEntity.Nuclides, m => m.NuclideId).Reverse())
            {
                dbEntity.Nuclides.Add(add);
            }

            // After the two loops both sides hold the same NuclideIds, so each joined pair copies
            // the submitted InitialActivity onto the tracked row.
            var joined = dbEntity.Nuclides.FullOuterJoin(viewModel.Nuclides, m => m.NuclideId, m => m.NuclideId, (m, n) => new { OldItem = m, NewItem = n });
            foreach (var pair in joined)
            {
                pair.OldItem.InitialActivity = pair.NewItem.InitialActivity;
            }

            if (shouldCascadeExpiryToRoutineTesting)
            {
                // Only results that expire later than the new effective date are pulled back to
                // it; earlier ones keep their date. These are tracked changes, and no SaveChanges
                // is called here.
                var results = db.RoutineTestResults.Where(m => m.AssetId == dbEntity.ID && m.ExpiryDate > viewModel.EffectiveExpiryDate);
                if (results.Any())
                {
                    foreach (var result in results)
                    {
                        result.ExpiryDate = viewModel.EffectiveExpiryDate;
                    }
                }
            }
        }
    }
}
