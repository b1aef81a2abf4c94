/*
 * Base API controller for one asset type subclass, serving paged rows, Select2 options and saves.
 * Both read paths limit AssetTypes to the subtype, drop soft-deleted rows and exclude types the
 * current license rules out, all before paging. GetFilteredAssetTypes projects each row into a
 * caller-chosen view model and then hands the loaded page to OnAssetTypesPageLoaded. Save inserts
 * when the ID is empty and otherwise merges changes through UpdateEntity, which subclasses can
 * extend.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Extensions;
using Microsoft.AspNetCore.Mvc;
using MvcResponseBuilder = Sylenix.Mvc.Builders.ApiResponseBuilder;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Authentication;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbQuerying;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using QualaNor.Core.Extensions;

namespace QualaNor.Mvc.Controllers.Abstractions;

public abstract class AssetTypesController<TAssetType, TFilter> : Select2OptionsApiController<TAssetType, TFilter>
    where TAssetType : AssetType
    where TFilter : IndexFilter<TAssetType>, ISearchFilter
{
    protected readonly ILicenseHelper licenseHelper;

    public AssetTypesController(CoreDbContext dbContext, ILicenseHelper licenseHelper) : base(dbContext)
    {
        this.licenseHelper = licenseHelper;
    }

    protected override IQueryable<TAssetType> DbSet => db.AssetTypes.OfType<TAssetType>();

    protected override Select2Option GetOption(TAssetType item)
    {
        return new Select2Option
        {
            id = item.ID,
            text = item.DisplayName,
        };
    }

    /// <summary>
    /// Empty by default and run once the GetFilteredAssetTypes page has loaded, so subclasses can
    /// work with the loaded rows.
    /// </summary>
    protected virtual void OnAssetTypesPageLoaded<TAssetTypeRowViewModel>(PagingResponse<TAssetTypeRowViewModel> response)
        where TAssetTypeRowViewModel : AssetTypeRowViewModel<TAssetType>
    {
    }

    protected Task<ApiResponse<PagingResponse<TAssetTypeRowViewModel>>> GetFilteredAssetTypes<TAssetTypeRowViewModel>(PagingRequest<TAssetType, TFilter> request, CancellationToken cancellationToken)
        where TAssetTypeRowViewModel : AssetTypeRowViewModel<TAssetType>, new()
    {
        return MvcResponseBuilder
            .Create<PagingResponse<TAssetTypeRowViewModel>>(async () => await this.BuildDbQuery(dbContext =>
            {
                var license = licenseHelper.GetLicense();
                // The filters come before Page, so the total count and page boundaries include
                // only non-deleted, licensed rows.
                var query = dbContext.AssetTypes
                    .OfType<TAssetType>()
                    .Where(m => !m.IsDeleted)
                    .ExcludeUnlicensedSensorTypes(license)
                    .Page(request)
                    .Select(m => new TAssetTypeRowViewModel { AssetType = m, Category = m.Category });
                // The hook is registered rather than called here, because the page does not exist
                // until the query executes.
                query.RegisterExecutionCallback(response => this.OnAssetTypesPageLoaded(response));
                return query;
            })
            .Subscribe<TAssetType>()
            .Subscribe<AssetTypeCategory>()
            .Execute(cancellationToken)
            .ConfigureAwait(false));
    }

    [HttpPost]
    public override Task<ApiResponse<Select2QueryResponse>> GetOptions(PagingRequest<TAssetType, TFilter> request, CancellationToken cancellationToken)
    {
        return MvcResponseBuilder
            .Create<Select2QueryResponse>(async () =>
            {
                var license = licenseHelper.GetLicense();
                var page = await db.AssetTypes
                    .OfType<TAssetType>()
                    .Where(m => !m.IsDeleted)
                    .ExcludeUnlicensedSensorTypes(license)
                    .Page(request)
                    .Execute(cancellationToken)
                    .ConfigureAwait(false);
                // more is true while rows remain beyond this page. With Skip 20, Take 10 and 35
                // results, 35 > 30 gives true; with 30 results it gives false.
                return new Select2QueryResponse
                {
                    more = page.TotalResultsCount > request.Skip + request.Take,
                    results = page.Items
                        .Select(m => GetOption(m))
                };
            });
    }

    [HttpPost]
    public ApiResponse Save(TAssetType viewModel)
    {
        return MvcResponseBuilder.Create<TAssetType>(() =>
        {
            // An empty ID marks a new asset type. The fresh Guid is set before Add, so the
            // returned view model carries the stored key.
            if (viewModel.ID == Guid.Empty)
            {
                viewModel.ID = Guid.NewGuid();
                db.AssetTypes.Add(viewModel);
            }
            else
            {
                // Field definitions are loaded with the entity so UpdateEntity can compare them.
                // First throws if no asset type of this subtype has the ID.
                var dbEntity = db.AssetTypes
                    .Include(m => m.FieldDefinitions)
                    .OfType<TAssetType>()
                    .First(m => m.ID == viewModel.ID);

                UpdateEntity(dbEntity, viewModel);
            }
            db.SaveChanges();

            return viewModel;
        });
    }

    /// <summary>
    /// Copies the scalar fields, then reconciles field definitions by ID. Stored ones absent from
    /// the view model are soft-deleted, ones on both sides are updated in place, and ones only in
    /// the view model are added.
    /// </summary>
    protected virtual void UpdateEntity(TAssetType dbEntity, TAssetType viewModel)
    {
        dbEntity.Name = viewModel.Name;
        dbEntity.DisplayName = viewModel.DisplayName;
        dbEntity.AssetIdPrefix = viewModel.AssetIdPrefix;
        dbEntity.CategoryId = viewModel.CategoryId;
        dbEntity.IsProbe = viewModel.IsProbe;
        dbEntity.IsCalibrationDependant = viewModel.IsCalibrationDependant;
        dbEntity.ProbeRequirement = viewModel.ProbeRequirement;

        // Foreach change that is deleted, delete..
        var changes = dbEntity.FieldDefinitions.FullOuterJoin(viewModel.FieldDefinitions,
            m => m.ID,
            m => m.ID,
            (m, n) => (OldItem: m, NewItem: n)).ToArray();

        // Mark deleted
        foreach (var fieldDefinition in changes.Where(m => m.NewItem is null && !m.OldItem.IsDeleted))
        {
            // Rows already marked deleted are skipped, so their original DateDeleted is kept.
            fieldDefinition.OldItem.IsDeleted = true;
            fieldDefinition.OldItem.DateDeleted = DateTime.UtcNow;
        }

        // Apply changes
        foreach (var (oldItem, newItem) in changes.Where(m => m.OldItem is not null && m.NewItem is not null))
        {
            oldItem.Update(newItem);
        }

        // Add new entries
        foreach (var fieldDefinition in changes.Where(m => m.OldItem is null))
        {
            // Definitions with no stored match by ID join the entity's collection and are written
            // by the SaveChanges call in Save.
            dbEntity.FieldDefinitions.Add(fieldDefinition.NewItem);
        }
    }
}
