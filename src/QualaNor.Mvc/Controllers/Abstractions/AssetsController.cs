/*
 * Serves asset data for a generic asset controller: paged overview and index rows projected from
 * the database with module-dependent columns, select options, custom field values, and saving of
 * one or many assets plus a photo. Read paths check which modules are enabled in db.ScopedModules,
 * shape a projection from those flags, and chain entity-type subscriptions onto the query before
 * executing it. Write paths all go through SaveMany. SaveMany clones the request asset once per
 * serial number and inserts the new copies or hands existing ones to UpdateEntity. It can also
 * record a batch move into a zone, then saves and prints labels for the newly added assets.
 */
using System.Linq.Expressions;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.Classes;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Core.Json;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Interfaces;
using QualaNor.Modules.Paging;
using QualaNor.Modules.MeltaVio;
using QualaNor.Modules.MeltaVio.Services;
using QualaNor.Modules.Responses;
using QualaNor.Modules.RoutineTesting;
using QualaNor.Observable.Models;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.CustomFields.Abstractions;
using QualaNor.SensorTypes.RadioactiveSource;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Sylenix.Observable.Models;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Core.Filters;
using QualaNor.Modules;
using QualaNor.Modules.IssueReturn;
using QualaNor.SensorTypes.CustomFields;
using QualaNor.TableStorage;

namespace QualaNor.Mvc.Controllers.Abstractions;

/// <summary>
/// Provides functionality for assets.
/// </summary>
public abstract class AssetsController<TAsset, TFilter> : Select2OptionsApiController<TAsset, TFilter>
    where TAsset : Asset
    where TFilter : IndexFilter<TAsset>, ISearchFilter
{
    /// <summary>
    /// Supplies the next batch number when SaveMany records new assets moving into a zone.
    /// </summary>
    private readonly BatchMoveRecordManager batchMoveRecordManager;
    /// <summary>
    /// Used after a successful save to print one label per newly added asset when the request names
    /// a template.
    /// </summary>
    private readonly LabelPrinterManager labelPrinterManager;

    protected AssetsController(CoreDbContext dbContext, BatchMoveRecordManager batchMoveRecordManager, LabelPrinterManager labelPrinterManager)
        : base(dbContext)
    {
        this.batchMoveRecordManager = batchMoveRecordManager;
        this.labelPrinterManager = labelPrinterManager;
    }

    #region API - Actions

    /// <summary>
    /// Gets the values for the custom field values instances on the given asset.
    /// </summary>
    /// <param name="getter">Contains the requested observable group name, last query timestamp and the ID of the asset to request values for.</param>
    [HttpPost]
    public ApiResponse GetFieldValues(ApiObservableGetter getter)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // Only values whose AssetId equals getter.EntityId are returned; the getter builds the
            // response and its subscription from that filter.
            var customFieldValues = getter.GetResponseAndSubscribe(db, m => m.CustomFieldValues, m => m.AssetId == getter.EntityId, null);
            return customFieldValues;
        });
    }

    /// <summary>
    /// Gets all pieces of equipment.
    /// </summary>
    /// <param name="request">Specifies the page to retrieve, and the filter parameters.</param>
    /// <param name="cancellationToken">A cancellation token for the request.</param>
    /// <returns>A page of instruments and their information.</returns>
    [HttpPost]
    public async Task<ApiResponse> GetOverview(PagingRequest<TAsset, TFilter> request, CancellationToken cancellationToken)
    {
        var response = await ApiResponseBuilder.Create(async () =>
        {
            // Each flag is true when any scoped module carries that module's name; a module
            // instance is created only to read the name. The flags are captured as constants in
            // the projection, so columns for disabled modules come back as null or false.
            var isMeltaVioModuleEnabled = db.ScopedModules.Any(m => m.Module.Name == new MeltaVioModule().ModuleInfo.Name);
            var isIssueReturnModuleEnabled = db.ScopedModules.Any(m => m.Module.Name == new IssueReturnModule().ModuleInfo.Name);
            var isRoutineTestingModuleEnabled = db.ScopedModules.Any(m => m.Module.Name == new RoutineTestingModule().ModuleInfo.Name);
            // True for radioactive source subtypes and also for the base Asset type, since a query
            // over all assets can contain sources; for other subtypes the nuclide, working-life
            // extension and leak test columns are skipped.
            var isRadioactiveSource = typeof(RadioactiveSource).IsAssignableFrom(typeof(TAsset)) || typeof(TAsset) == typeof(Asset);

            // The zone column falls back through a probe: an asset with its own zone shows it; one
            // without, whose type is a probe with a linked asset, shows the linked asset's zone;
            // otherwise null. For example, a probe with no zone linked to an instrument in Zone A
            // shows Zone A. CurrentUser follows the same rule under the issue/return flag.
            var result = this.BuildDbQuery(dbContext =>
                {
                    // Tracking is off because rows are only read, while identity resolution lets
                    // repeated references share one instance. Paging is applied before projection.
                    // The leak test date is the first scheduled date of a service-definition
                    // schedule, only for sealed sources. HasTestSchedule also counts enabled
                    // schedules of an asset whose probe is this asset.
                    return dbContext.Assets
                        .AsNoTrackingWithIdentityResolution()
                        .OfType<TAsset>()
                        .Page(request)
                        .Select(m => new AssetOverviewViewModel()
                        {
                            Asset = m,
                            Probe = m.Probe,
                            LinkedAsset = m.LinkedAsset,
                            Customer = m.Customer,
                            Facility = m.Facility,
                            Nuclides = isRadioactiveSource ? (m as RadioactiveSource).Nuclides.Select(n => n.Nuclide).ToArray() : null,
                            Parent = m is RadioactiveSource ? (m as RadioactiveSource).Parent : null,
                            CurrentZone = !isMeltaVioModuleEnabled
                                ? null
                                : m.CurrentZone == null
                                    ? (m.AssetType.IsProbe && m.LinkedAsset != null)
                                        ? m.LinkedAsset.CurrentZone
                                        : null
                                    : m.CurrentZone,
                            CurrentUser = !isIssueReturnModuleEnabled
                                ? null
                                : m.CurrentUser == null
                                    ? (m.AssetType.IsProbe && m.LinkedAsset != null)
                                        ? m.LinkedAsset.CurrentUser
                                        : null
                                    : m.CurrentUser,
                            WorkingLifeExtensions = isRadioactiveSource ? (m as RadioactiveSource).WorkingLifeExtensions.Where(m => !m.IsDeleted).ToArray() : null,
                            LeakTestExpiryDate = isRadioactiveSource && (m.AssetType as RadioactiveSourceType).IsSealed
                                ? dbContext.RoutineTestSchedule
                                    .Where(r => r.AssetId == m.ID)
                                    .Where(r => r.ScheduledDate.HasValue && r.RoutineTestDefinition is ServiceDefinition)
                                    .Select(r => r.ScheduledDate)
                                    .FirstOrDefault()
                                : null,
                            HasTestSchedule = isRoutineTestingModuleEnabled
                                ? dbContext.RoutineTestSchedule.Any(r => (r.AssetId == m.ID || r.Asset.ProbeId == m.ID) && r.RoutineTestDefinition.IsEnabled)
                                : false
                        });
                })
                .Subscribe<TAsset>()
                .Subscribe<AssetType>()
                .Subscribe<Customer>()
                .Subscribe<Facility>()
                .Subscribe<Zone>();

            // Extra entity types are subscribed only when the projection reads them, following the
            // same flags used above.
            if (isRadioactiveSource)
            {
                result = result
                    .Subscribe<Nuclide>()
                    .Subscribe<RadioactiveSourceNuclideRelationship>()
                    .Subscribe<RadioactiveSourceWorkingLifeExtension>();
            }

            if (isIssueReturnModuleEnabled)
            {
                result = result.Subscribe<IssueReturnRecord>();
            }

            if (isMeltaVioModuleEnabled)
            {
                result = result
                    .Subscribe<InstrumentMoveRecord>()
                    .Subscribe<BatchMoveRecord>();
            }

            // Executes the built query with the request's cancellation token to produce the page
            // returned in the response.
            return await result.Execute(cancellationToken).ConfigureAwait(false);
        }).ConfigureAwait(false);

        return response;
    }

    #endregion

    #region Implementation

    /// <summary>
    /// Gets an asset filter option using the specified entity.
    /// </summary>
    /// <param name="item">An asset.</param>
    /// <returns>An asset filter option using the specified entity.</returns>
    protected override Select2Option GetOption(TAsset item)
    {
        // Select2 options use the asset ID as value and its FullName as the visible text.
        return new Select2Option()
        {
            id = item.ID,
            text = item.FullName
        };
    }

    /// <summary>
    /// Lets derived controllers build index rows of their own row type. Unlike GetOverview it shows
    /// the zone when either zone-related module is on. It adds tags, states, issue activity and
    /// existence flags for customers, facilities and categories. It keeps change tracking on and
    /// passes a Name selector to the customer, facility and zone subscriptions.
    /// </summary>
    protected Task<ApiResponse<PagingResponse<TRowViewModel>>> GetFilteredAssets<TRowViewModel>(PagingRequest<TAsset, TFilter> request, CancellationToken cancellationToken)
        where TRowViewModel : AssetIndexRowViewModel<TAsset>, new()
    {
        return ApiResponseBuilder.Create(async () =>
        {
            var isMeltaVioModuleEnabled = db.ScopedModules.Any(m => m.Module.Name == new MeltaVioModule().ModuleInfo.Name);
            var isIssueReturnModuleEnabled = db.ScopedModules.Any(m => m.Module.Name == new IssueReturnModule().ModuleInfo.Name);
            var isRadioactiveSource = typeof(RadioactiveSource).IsAssignableFrom(typeof(TAsset)) || typeof(TAsset) == typeof(Asset);

            var result = this.BuildDbQuery(dbContext =>
                {
                    // These existence checks run once per query build, and every row carries the
                    // same three values.
                    var hasCustomers = dbContext.Customers.Any();
                    var hasFacilities = dbContext.Facilities.Any();
                    var hasCategories = dbContext.AssetTypeCategories.Any();

                    // Tags and states are ordered case-insensitively by Value and Name, so 'beta'
                    // and 'Alpha' come out as 'Alpha', 'beta'.
                    return dbContext.Assets
                        .OfType<TAsset>()
                        .Page(request)
                        .Select(m => new TRowViewModel()
                        {
                            Asset = m,
                            AssetTypeCategory = m.AssetType.Category,
                            Customer = m.Customer,
                            Facility = m.Facility,
                            Nuclides = isRadioactiveSource ? (m as RadioactiveSource).Nuclides.Select(n => n.Nuclide).ToArray() : null,
                            Parent = m is RadioactiveSource ? (m as RadioactiveSource).Parent : null,
                            CurrentZone = !(isMeltaVioModuleEnabled || isIssueReturnModuleEnabled)
                                ? null
                                : m.CurrentZone == null
                                    ? (m.AssetType.IsProbe && m.LinkedAsset != null)
                                        ? m.LinkedAsset.CurrentZone
                                        : null
                                    : m.CurrentZone,
                            CurrentUser = !isIssueReturnModuleEnabled
                                ? null
                                : m.CurrentUser == null
                                    ? (m.AssetType.IsProbe && m.LinkedAsset != null)
                                        ? m.LinkedAsset.CurrentUser
                                        : null
                                    : m.CurrentUser,
                            Tags = m.Tags.Select(t => t.Tag).OrderBy(m => m.Value.ToLower()).ToArray(),
                            States = m.States.Select(t => t.State).OrderBy(m => m.Name.ToLower()).ToArray(),
                            HasCustomers = hasCustomers,
                            HasFacilities = hasFacilities,
                            HasAssetTypeCategories = hasCategories,
                            CurrentActivity = m.CurrentIssueReturnActivity,
                            DateIssued = m.DateIssued
                        });
                })
                .Subscribe<TAsset>()
                .Subscribe<AssetType>()
                .Subscribe<AssetTypeCategory>()
                .Subscribe<Customer>(m => m.Name)
                .Subscribe<Facility>(m => m.Name)
                .Subscribe<DbEntityTag>()
                .Subscribe<Tag>()
                .Subscribe<Zone>(m => m.Name);

            if (isRadioactiveSource)
            {
                result = result
                    .Subscribe<Nuclide>()
                    .Subscribe<RadioactiveSourceNuclideRelationship>();
            }

            if (isIssueReturnModuleEnabled)
            {
                result = result
                    .Subscribe<IssueReturnRecord>()
                    .Subscribe<User>();
            }

            if (isMeltaVioModuleEnabled)
            {
                result = result
                    .Subscribe<InstrumentMoveRecord>()
                    .Subscribe<BatchMoveRecord>()
                    .Subscribe<AssetStateRelationship>()
                    .Subscribe<AssetState>();
            }

            // The sensor state type is subscribed only when the filter is a sensor filter
            // restricting by transmitting status; a null IsTransmitting means no such restriction.
            if (request.Filter is SensorIndexFilter && (request.Filter as SensorIndexFilter).IsTransmitting != null)
            {
                result = result.Subscribe<SensorStateDbEntity>();
            }

            return await result.Execute(cancellationToken).ConfigureAwait(false);
        });
    }

    /// <summary>
    /// Saves the given view model.
    /// </summary>
    /// <param name="viewModel">The asset to saved.</param>
    protected Task<ApiResponse> Save(AssetSaveRequest<TAsset> viewModel)
    {
        // A single save is SaveMany with a one-element serial list, so the request asset is copied
        // once and no unique codes are generated.
        return SaveMany(viewModel, () => new[] { viewModel.Asset.SerialNo });
    }

    /// <summary>
    /// Saves the given view model.
    /// </summary>
    /// <param name="request">The assets to saved.</param>

    protected Task<ApiResponse> SaveRange(AssetSaveRangeRequest<TAsset> request, bool generateUniqueCodes = false)
    {
        // Serial numbers come from the request's range; with generateUniqueCodes set, each copy
        // gets a sequential code in serial order.
        return SaveMany(request, () => request.GetSerialNos(), generateUniqueCodes);
    }

    /// <summary>
    /// Saves the given view model.
    /// </summary>
    /// <param name="request">The assets to saved.</param>

    protected Task<ApiResponse> SaveBatch(AssetSaveBatchRequest<TAsset> request)
    {
        // Each listed serial number produces one copy of the request asset.
        return SaveMany(request, () => request.SerialNos);
    }

    /// <summary>
    /// The request asset serves as a template: each serial number gets its own copy, copies with an
    /// empty ID are inserted, and the rest update the stored asset with that ID.
    /// </summary>
    protected Task<ApiResponse> SaveMany(AssetSaveRequest<TAsset> request, Func<string[]> getSerialNos, bool generateUniqueCodes = false)
    {
        return ApiResponseBuilder.Create(async () =>
        {
            var serialNos = getSerialNos();
            var uniqueCodes = new List<string>();

            if (generateUniqueCodes)
            {
                // Codes are produced before any insert, numbered from the current asset count in
                // serial order, so uniqueCodes[i] pairs with assets[i].
                uniqueCodes = GetUniqueCodeRange(request.Asset.AssetTypeId, request.Asset.CustomerId, request.Asset.FacilityId, serialNos);
            }

            // The resolver is told to include FieldValues and, for sources, Nuclides, so those
            // collections travel into each copy.
            var jsonResolver = new PropertiesDataContractResolver()
                .Include<Asset>(m => m.FieldValues)
                .Include<Asset>(m => (m as RadioactiveSource).Nuclides);

            var settings = new JsonSerializerSettings().ConfigureDefaultSerializerSettings();
            settings.ContractResolver = jsonResolver;

            // Serializing once and deserializing per serial gives each copy its own object graph.
            // For serials A1, A2, A3 this yields three assets that differ only in SerialNo.
            var assetJson = JsonConvert.SerializeObject(request.Asset, settings);

            var assets = serialNos.Select(m =>
            {
                var asset = JsonConvert.DeserializeObject<TAsset>(assetJson, settings);
                asset.SerialNo = m;
                return asset;
            }).ToArray();

            // Tags with an empty ID are new and get an ID here; tags with an ID are swapped for
            // the stored tag, and First throws when none matches. The same tag instance is then
            // linked to every copy.
            var tags = request.Asset.Tags.Select(m => m.Tag).Select(tagViewModel =>
            {
                var tag = tagViewModel;

                if (tag.ID == Guid.Empty)
                {
                    tag.ID = Guid.NewGuid();
                }
                else
                {
                    tag = db.Tags.First(m => m.ID == tag.ID);
                }

                return tag;
            });

            foreach (var tag in tags)
            {
                foreach (var asset in assets)
                {
                    asset.Tags.Add(new DbEntityTag() { Tag = tag, TagId = tag.ID });
                }
            }

            // States must already exist: each is looked up by ID and First throws when it is
            // missing.
            var states = request.Asset.States.Select(m => m.State).Select(stateViewModel =>
            {
                return db.AssetStates.First(m => m.ID == stateViewModel.ID);
            });

            foreach (var state in states)
            {
                foreach (var asset in assets)
                {
                    asset.States.Add(new AssetStateRelationship() { State = state, StateId = state.ID });
                }
            }

            var batchMoveRecord = new BatchMoveRecord();
            // ToArray takes this snapshot before the loop assigns IDs, so it keeps exactly the
            // copies that were new on arrival; these are the ones sent to the label printer.
            var newAssets = assets.Where(m => m.ID == Guid.Empty).ToArray();

            // The index i is the position in assets and so in serialNos, and picks the matching
            // generated code.
            foreach (var (i, viewModel) in assets.Select((value, i) => (i, value)))
            {
                foreach (var fieldValue in viewModel.FieldValues)
                {
                    // Every incoming field value, for new and existing assets alike, gets its
                    // definition loaded and a fresh ID; a missing definition leaves the reference
                    // null.
                    var customFieldDefinition = db.CustomFieldDefinitions.FirstOrDefault(m => m.ID == fieldValue.CustomFieldDefinitionId);
                    fieldValue.CustomFieldDefinition = customFieldDefinition;
                    fieldValue.ID = Guid.NewGuid();
                }

                // An empty ID marks a copy to insert; its tag, state and nuclide rows are pointed
                // at the new ID before the asset is added.
                if (viewModel.ID == Guid.Empty)
                {
                    viewModel.ID = Guid.NewGuid();

                    if (generateUniqueCodes)
                    {
                        viewModel.UniqueCode = uniqueCodes[i];
                    }

                    foreach (var tag in viewModel.Tags)
                    {
                        tag.AssetId = viewModel.ID;
                    }

                    foreach (var state in viewModel.States)
                    {
                        state.AssetId = viewModel.ID;
                    }

                    if (viewModel is RadioactiveSource)
                    {
                        foreach (var nuclide in (viewModel as RadioactiveSource).Nuclides)
                        {
                            // Each copy of the request asset gets its own relationship rows.
                            nuclide.ID = Guid.NewGuid();
                            nuclide.RadioactiveSourceId = viewModel.ID;
                        }
                    }

                    db.Assets.Add(viewModel);

                    // A move record is queued per new asset only when a target zone was given;
                    // existing assets are not moved by this method.
                    if (request.ZoneId != null)
                    {
                        var moveTarget = new InstrumentMoveRecord()
                        {
                            AssetId = viewModel.ID
                        };

                        batchMoveRecord.MoveRecords.Add(moveTarget);
                    }
                }
                else
                {
                    // Tags, states, field values and the probe's type are loaded because
                    // UpdateEntity diffs those collections and checks calibration dependence;
                    // First throws if the ID is not stored.
                    var dbEntity = db.Assets.OfType<TAsset>().Include(m => m.Tags).Include(m => m.States).Include(m => m.FieldValues).Include(m => m.Probe).ThenInclude(m => m.AssetType).First(m => m.ID == viewModel.ID);

                    UpdateEntity(dbEntity, viewModel);
                }
            }

            // The batch is stored only when at least one new asset was queued. IssuePeriod is the
            // first instant of the current UTC month, so a save on the 17th records the 1st at
            // 00:00 UTC.
            if (request.ZoneId != null && batchMoveRecord.MoveRecords.Any())
            {
                var utcNow = DateTime.UtcNow;
                batchMoveRecord.IssuePeriod = new DateTime(utcNow.Year, utcNow.Month, 1, 0, 0, 0, DateTimeKind.Utc);
                // The manager supplies the batch number, given an empty string argument.
                batchMoveRecord.BatchNo = batchMoveRecordManager.GetNextBatchNo(string.Empty);
                batchMoveRecord.ZoneId = request.ZoneId.Value;
                batchMoveRecord.MoveType = MoveType.Internal;

                db.BatchMoveRecords.Add(batchMoveRecord);
            }

            // Labels are printed only when the save wrote rows, one awaited print per new asset,
            // in order.
            if (db.SaveChanges() > 0)
            {
                if (request.LabelPrinterTemplateId != null)
                {
                    foreach (var asset in newAssets)
                    {
                        await labelPrinterManager.Print(request.LabelPrinterTemplateId.Value, asset).ConfigureAwait(false);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Joins the combined prefix and the current total asset count padded to five digits; prefix
    /// 'CFT' with 42 assets gives 'CFT00042'. PadLeft never truncates, so 123456 stays six digits.
    /// With no prefix the result is an empty string.
    /// </summary>
    protected string GetUniqueCode(Guid? assetTypeId, Guid? customerId, Guid? facilityId)
    {
        var UniqueCode = string.Empty;
        var count = db.Assets.Count();
        var prefix = GetAssetIdPrefix(assetTypeId, customerId, facilityId);

        if (!string.IsNullOrEmpty(prefix))
        {
            UniqueCode = prefix + count.ToString().PadLeft(5, '0');
        }

        return UniqueCode;
    }

    /// <summary>
    /// The count is read once and incremented per serial, so 42 assets and three serials give
    /// 00042, 00043, 00044 after the prefix. Unlike GetUniqueCode, an empty prefix still yields the
    /// bare padded numbers, and the list always has one entry per serial.
    /// </summary>
    protected List<string> GetUniqueCodeRange(Guid? assetTypeId, Guid? customerId, Guid? facilityId, string[] serialNos)
    {
        var uniqueCodes = new List<string>();
        var count = db.Assets.Count();
        var prefix = GetAssetIdPrefix(assetTypeId, customerId, facilityId);

        if (!string.IsNullOrEmpty(prefix))
        {
            foreach (var serialNo in serialNos)
            {
                uniqueCodes.Add(prefix + count.ToString().PadLeft(5, '0'));
                count++;
            }
        }
        else
        {
            foreach (var serialNo in serialNos)
            {
                uniqueCodes.Add(count.ToString().PadLeft(5, '0'));
                count++;
            }
        }

        return uniqueCodes;
    }

    /// <summary>
    /// Concatenates customer, facility and asset type prefixes in that order; a missing row or null
    /// prefix adds nothing because string concatenation treats null as empty. Customer 'C', no
    /// facility and type 'T' give 'CT'.
    /// </summary>
    private string GetAssetIdPrefix(Guid? assetTypeId, Guid? customerId, Guid? facilityId)
    {
        var AssetIdPrefix = string.Empty;

        var assetType = db.AssetTypes.FirstOrDefault(m => m.ID == assetTypeId);
        var customer = db.Customers.FirstOrDefault(m => m.ID == customerId);
        var facility = db.Facilities.FirstOrDefault(m => m.ID == facilityId);

        AssetIdPrefix = customer?.AssetIdPrefix + facility?.AssetIdPrefix + assetType?.AssetIdPrefix;

        return AssetIdPrefix;
    }

    /// <summary>
    /// Updates the given database entity with the values from the given view model.
    /// </summary>
    /// <param name="dbEntity">The database entity to update.</param>
    /// <param name="viewModel">The update values.</param>
    protected virtual void UpdateEntity(TAsset dbEntity, TAsset viewModel)
    {
        // When the probe changes away from one whose type is calibration dependant, every
        // calibration result of this asset that has not yet expired is ended: its expiry becomes
        // now and a system comment is attached. A null previous probe skips this.
        if (dbEntity.ProbeId != viewModel.ProbeId)
        {
            if (dbEntity.Probe?.AssetType.IsCalibrationDependant ?? false)
            {
                var timestamp = DateTimeOffset.UtcNow;

                // One timestamp serves as both the cutoff and the new expiry, so all affected
                // results share the same expiry.
                foreach (var calibrationResult in db.CalibrationResults.Where(m => m.AssetId == dbEntity.ID && m.ExpiryDate != null && m.ExpiryDate > timestamp))
                {
                    calibrationResult.ExpiryDate = timestamp;

                    var systemComment = new DbEntityComment()
                    {
                        IsSystemGenerated = true,
                        Content = Resources.LocalizedText.SystemComment_CalibrationExpiredDueToProbeRemoval_Message
                    };

                    calibrationResult.Comments.Add(systemComment);
                }
            }
        }
        dbEntity.AssetTypeId = viewModel.AssetTypeId;
        dbEntity.SerialNo = viewModel.SerialNo;
        dbEntity.Name = viewModel.Name;
        dbEntity.UniqueCode = viewModel.UniqueCode;
        dbEntity.IsEnabled = viewModel.IsEnabled;
        dbEntity.ProbeId = viewModel.ProbeId;
        dbEntity.CustomerId = viewModel.CustomerId;
        // A facility is kept only when a customer is set; clearing the customer also clears the
        // facility.
        dbEntity.FacilityId = viewModel.CustomerId == null ? null : viewModel.FacilityId;

        // Trim out removed tags.
        foreach (var deletedTag in dbEntity.Tags.Except(viewModel.Tags, m => m.TagId).Reverse().ToArray())
        {
            // The loop header's ToArray materializes the differences before the collection
            // changes, so removal does not alter a collection being enumerated. Tags are compared
            // by TagId only, and removing from the set marks the join row for deletion.
            dbEntity.Tags.Remove(deletedTag);
            db.DbEntityTags.Remove(deletedTag);
        }

        // Add new tags
        foreach (var newTag in viewModel.Tags.Except(dbEntity.Tags, m => m.TagId).Reverse().ToArray())
        {
            dbEntity.Tags.Add(newTag);
        }


        // Trim out removed states
        foreach (var deletedState in dbEntity.States.Except(viewModel.States, m => m.StateId).Reverse().ToArray())
        {
            // States are diffed by StateId, so an unchanged state keeps its existing row.
            dbEntity.States.Remove(deletedState);
            db.AssetStateRelationships.Remove(deletedState);
        }

        // Add new states
        foreach (var newState in viewModel.States.Except(dbEntity.States, m => m.StateId).Reverse().ToArray())
        {
            dbEntity.States.Add(newState);
        }

        // Trim out removed field values.
        foreach (var deletedFieldValue in dbEntity.FieldValues.Except(viewModel.FieldValues, m => m.ID).Reverse().ToArray())
        {
            // Field values are diffed by their own ID. When called from SaveMany every incoming
            // value already has a fresh ID, so none match stored ones: all stored values are
            // removed here and all incoming values are added below.
            dbEntity.FieldValues.Remove(deletedFieldValue);
            db.CustomFieldValues.Remove(deletedFieldValue);
        }

        // Replace all modified field values.
        foreach (var (DbFieldValue, ViewModelFieldValue) in dbEntity.FieldValues.Join(viewModel.FieldValues, m => m.ID, m => m.ID, (m, n) => (m, n)).Reverse().ToArray())
        {
            // A matched value gets a new ID before db.Replace swaps it in for the stored one.
            ViewModelFieldValue.ID = Guid.NewGuid();
            db.Replace(DbFieldValue, ViewModelFieldValue);
        }

        // Add new field values.
        foreach (var newFieldValue in viewModel.FieldValues.Except(dbEntity.FieldValues, m => m.ID).Reverse().ToArray())
        {
            dbEntity.FieldValues.Add(newFieldValue);
        }
    }

    /// <summary>
    /// Any existing photo file is deleted first, then at most one uploaded file is stored and
    /// linked, so posting no file only removes the photo. A null form counts as no file, and
    /// SingleOrDefault throws when more than one file is posted. Returns the new photo ID, or null.
    /// </summary>
    [HttpPost]
    public ApiResponse SavePhoto(IFormCollection formData, TAsset viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // Only the ID of the posted model is used; the asset is loaded from the database and
            // First throws if it does not exist.
            var asset = db.Assets.OfType<TAsset>().First(m => m.ID == viewModel.ID);

            if (asset.PhotoId != null)
            {
                var photo = db.Files.First(m => m.ID == asset.PhotoId.Value);
                db.Files.Remove(photo);
                asset.PhotoId = null;
            }

            var incomingPhoto = formData?.Files.SingleOrDefault();

            if (incomingPhoto != null)
            {
                var file = DbEntityFileEntity.FromFile(incomingPhoto);
                asset.PhotoId = file.ID;

                db.Files.Add(file);
            }


            // One SaveChanges commits the file deletion, the new file and the asset's PhotoId
            // together.
            db.SaveChanges();
            return asset.PhotoId;
        });
    }

    #endregion
}
