/*
 * Handles asset type categories over the CoreDbContext. The DbSet and GetOption overrides give the
 * Select2OptionsApiController base its source and id/text pairs. A paged endpoint runs filtered
 * queries through the query builder. A relationship endpoint looks up category links for one
 * qualification type. Save inserts a new category or renames an existing one before a single
 * SaveChanges commit.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.Mvc.Models.Filters;
using QualaNor.SensorTypes;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.Mvc.Controllers
{
    public class AssetTypeCategoriesController : Select2OptionsApiController<AssetTypeCategory, AssetTypeCategoryIndexFilter>
    {
        public AssetTypeCategoriesController(CoreDbContext dbContext) : base(dbContext)
        {
        }

        protected override IQueryable<AssetTypeCategory> DbSet
        {
            get
            {
                // Query source handed to the base controller.
                return db.AssetTypeCategories;
            }
        }

        protected override Select2Option GetOption(AssetTypeCategory item)
        {
            // The option value is the category ID and the label is its Name.
            return new Select2Option
            {
                id = item.ID,
                text = item.Name
            };
        }

        [HttpPost]
        public async Task<ApiResponse<PagingResponse<AssetTypeCategory>>> GetFilteredAssetTypeCategories(PagingRequest<AssetTypeCategory, AssetTypeCategoryIndexFilter> request, CancellationToken cancellationToken)
        {
            return await ApiResponseBuilder.Create(async () =>
            {
                // Pages AssetTypeCategories by the request's filter and paging, subscribes to
                // AssetTypeCategory and runs with the caller's cancellation token.
                var results = await this.BuildDbQuery(dbContext => dbContext.AssetTypeCategories.Page(request))
                        .Subscribe<AssetTypeCategory>()
                        .Execute(cancellationToken)
                        .ConfigureAwait(false);
                return results;
            });
        }

        [HttpPost]
        public ApiResponse GetAssetTypeCategoriesForEntity(Sylenix.Observable.Models.ApiObservableGetter<System.Guid> getter)
        {
            // EntityId is matched against QualificationTypeId, so callers pass a qualification
            // type ID and get its category relationships back.
            return (ApiResponse)ApiResponseBuilder.Create(() =>
                getter.GetResponseAndSubscribe(db, m => m.AssetTypeCategoryQualificationTypeRelationships, m => m.QualificationTypeId == getter.EntityId));
        }

        [HttpPost]
        public ApiResponse Save(AssetTypeCategory viewModel)
        {
            return ApiResponseBuilder.Create(() =>
            {
                // An empty ID means insert, so the posted object gets a new Guid and is added as
                // it is.
                if (viewModel.ID == System.Guid.Empty)
                {
                    viewModel.ID = System.Guid.NewGuid();
                    db.AssetTypeCategories.Add(viewModel);
                }
                else
                {
                    // First throws if no category has the posted ID; on update only Name is
                    // copied, and other posted fields are ignored.
                    var entity = db.AssetTypeCategories.First(m => m.ID == viewModel.ID);
                    entity.Name = viewModel.Name;
                }

                // Both branches commit with this single call.
                db.SaveChanges();
            });
        }

    }
}
