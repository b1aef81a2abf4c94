/*
 * Serves the HTTP API for batch move records, each of which groups per-asset instrument move
 * records under one move type and batch number. Most actions wrap their work in
 * ApiResponseBuilder.Create and query the injected CoreDbContext through db, while list and
 * child-collection reads go through BuildDbQuery or ApiObservableGetter with subscriptions.
 * GetNewBatchMoveRecord hands out an unsaved record whose ID is Guid.Empty, and that empty ID is
 * what later makes Save insert rather than merge into a stored record. Return and repair batches
 * are linked to their issue batch by sharing its BatchNo, which IsAllAssetsReturned,
 * GetSourceBatch and CheckCanMove depend on.
 */
using System.Data.Entity;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Extensions;
using Sylenix.CS.Universal.Models;
using Sylenix.Logging;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using FlatFile.Delimited.Attributes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.MoveOperationRules;
using QualaNor.Core.DbModels.MovePrompts;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Abstractions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.MeltaVio.Models;
using QualaNor.Modules.MeltaVio.Models.Filters;
using QualaNor.Modules.MeltaVio.Resources;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Tld;

namespace QualaNor.Modules.MeltaVio.Controllers;

/// <summary>
/// Applies to every action in the controller, including the CSV download, which bypasses
/// ApiResponseBuilder.
/// </summary>
[Authorize]
public class BatchMoveRecordsController : ApiController<CoreDbContext, BatchMoveRecord>
{
    /// <summary>
    /// Used only to build SensorResultsCsvBuilder in DownloadSensorResultsCsv.
    /// </summary>
    readonly IAuthContext authcontext;

    /// <summary>
    /// Supplies fresh batch numbers when GetNewBatchMoveRecord creates an issue batch, or a return
    /// or repair batch with no source.
    /// </summary>
    readonly BatchMoveRecordManager batchMoveRecordManager;

    private static ILogger log => LogHelper.GetLogger<BatchMoveRecordsController>();

    public BatchMoveRecordsController(CoreDbContext dbContext, IAuthContext authcontext, BatchMoveRecordManager batchMoveRecordManager)
        : base(dbContext)
    {
        this.authcontext = authcontext;
        this.batchMoveRecordManager = batchMoveRecordManager;
    }

    /// <summary>
    /// Loads one batch with its move records, each record's asset and probe, and each prompt value
    /// with its prompt definition, then projects them into nested edit view models.
    /// </summary>
    public ApiResponse<BatchMoveRecordEditViewModel> GetViewModel(Guid batchId)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // First throws when no batch has this ID; the Asset.Probe and PromptValues.MovePrompt
            // includes are needed because the projection below reads those navigations.
            var batchMoveRecord = db
                .BatchMoveRecords
                .Include(m => m.MoveRecords)
                .ThenInclude(r => r.Asset)
                .ThenInclude(r => r.Probe)
                .Include(m => m.MoveRecords)
                .ThenInclude(r => r.PromptValues)
                .ThenInclude(r => r.MovePrompt)
                .First(m => m.ID == batchId);

            // Determine the common asset type for all instrument moves if possible.
            var assetTypes = batchMoveRecord?.MoveRecords.Select(m => m.Asset.AssetTypeId).Distinct().ToArray();

            // CommonAssetTypeId is set only when every move record's asset shares one type: types
            // A, A, A give A, while A, A, B give two distinct values and so null, as does a batch
            // with no move records.
            return new BatchMoveRecordEditViewModel
            {
                BatchMoveRecord = batchMoveRecord,
                MoveRecords = batchMoveRecord.MoveRecords.Select(r => new InstrumentMoveRecordEditViewModel
                {
                    MoveRecord = r,
                    Asset = r.Asset,
                    Probe = r.Asset.Probe,
                    PromptValues = r.PromptValues.Select(m => new MovePromptValueEditViewModel
                    {
                        PromptValue = m,
                        MovePrompt = m.MovePrompt,
                    }).ToArray(),
                }).ToArray(),

                CommonAssetTypeId = assetTypes?.Length == 1 ? assetTypes[0] : null
            };
        });
    }

    /// <summary>
    /// Builds an unsaved batch for the editor: ID stays Guid.Empty so Save treats it as new, and a
    /// source batch, when given, supplies the GroupId and, for return or repair, the batch number
    /// and issue period.
    /// </summary>
    [HttpPost]
    public ApiResponse<BatchMoveRecordEditViewModel> GetNewBatchMoveRecord(MoveType moveType, Guid? sourceBatchMoveRecordId)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // Read once so the year and month used for IssuePeriod come from the same instant.
            var currentDateTime = DateTime.UtcNow;

            // First throws when sourceBatchMoveRecordId names no stored batch, so a bad ID fails
            // before anything is built.
            var sourceBatchMoveRecord = sourceBatchMoveRecordId.HasValue
                ? db
                    .BatchMoveRecords
                    .Include(m => m.MoveRecords)
                    .ThenInclude(m => m.Asset)
                    .First(m => m.ID == sourceBatchMoveRecordId.Value)
                : null;

            // IssuePeriod is truncated to the start of the current UTC month, so a call made on
            // the 17th at 09:30 UTC yields the 1st of that month at midnight UTC.
            var batchMoveRecord = new BatchMoveRecord
            {
                ID = Guid.Empty,
                MoveType = moveType,
                IssuePeriod = new DateTime(currentDateTime.Year, currentDateTime.Month, 1, 0, 0, 0, DateTimeKind.Utc),
                // If the batch move record is existing, the GroupId will be set to the existing group id.
                GroupId = sourceBatchMoveRecord?.GroupId ?? Guid.NewGuid()
            };

            // Only Issue, Return and Repair reach the view model; any other move type throws.
            switch (moveType)
            {
                case MoveType.Issue:
                    // An issue batch cannot be derived from another batch; it always takes a fresh
                    // number from the manager.
                    if (sourceBatchMoveRecordId.HasValue)
                    {
                        throw new NotSupportedException("Creating a batch move issue record from an existing batch move record is not supported.");
                    }

                    batchMoveRecord.BatchNo = batchMoveRecordManager.GetNextBatchNo();
                    break;
                // Return and repair share a case so both either inherit the source's batch number
                // or take a fresh one.
                case MoveType.Return:
                case MoveType.Repair:
                    if (sourceBatchMoveRecordId.HasValue)
                    {
                        // Because a new batch move record is being created from an existing one, for move types that
                        // accompany issue records (i.e. return and repair), the batch no and issue period must be be
                        // copied from the source batch move record.
                        batchMoveRecord.BatchNo = sourceBatchMoveRecord!.BatchNo;
                        // This overwrites the month-start IssuePeriod set above, so a return made
                        // in a later month still reports the issue batch's period.
                        batchMoveRecord.IssuePeriod = sourceBatchMoveRecord.IssuePeriod;
                    }
                    else
                    {
                        // If not creating from an existing batch move record, set the batch no to the next batch no.
                        batchMoveRecord.BatchNo = batchMoveRecordManager.GetNextBatchNo();
                    }

                    break;
                default:
                    throw new NotSupportedException($"Creating a batch move record for move type '{moveType}' is not supported.");
            }

            var result = new BatchMoveRecordEditViewModel
            {
                BatchMoveRecord = batchMoveRecord,
            };

            // CommonAssetTypeId is derived only from a source batch; a brand-new batch leaves it
            // unset.
            if (sourceBatchMoveRecord is not null)
            {
                var assetTypes = sourceBatchMoveRecord?.MoveRecords.Select(m => m.Asset.AssetTypeId).Distinct().ToArray();
                // Same rule as in GetViewModel: exactly one distinct asset type gives that type,
                // otherwise null.
                result.CommonAssetTypeId = assetTypes?.Length == 1 ? assetTypes[0] : null;
            }

            return result;
        });
    }

    /// <summary>
    /// Returns the batch with the distinct asset types of its move records, without collapsing them
    /// to a single common type.
    /// </summary>
    [HttpPost]
    public ApiResponse GetProgressSheet(Guid batchMoveRecordId)
    {
        return ApiResponseBuilder.Create(() =>
        {
            var batchMoveRecord = db
                .BatchMoveRecords
                .Include(m => m.MoveRecords)
                .ThenInclude(m => m.Asset)
                .FirstOrDefault(m => m.ID == batchMoveRecordId);

            // The asset type list can hold several values; callers get the full set rather than a
            // single value or null.
            var response = new { batchMoveRecord, assetTypeId = batchMoveRecord.MoveRecords.Select(m => m.Asset.AssetTypeId).Distinct() };

            return response;
        });
    }

    /// <summary>
    /// Pages the batch list according to the request's filter and paging settings and projects each
    /// batch into a row that carries its move record count.
    /// </summary>
    [HttpPost]
    public Task<ApiResponse<PagingResponse<BatchMoveRecordIndexRowViewModel>>> GetFilteredBatchMoveRecords(PagingRequest<BatchMoveRecord, BatchMoveRecordIndexFilter> request, CancellationToken cancellationToken)
    {
        return ApiResponseBuilder.Create<PagingResponse<BatchMoveRecordIndexRowViewModel>>(async () =>
        {
            // Subscribe is called for both BatchMoveRecord and InstrumentMoveRecord because each
            // row combines a batch with the count of its move records.
            var result = await this.BuildDbQuery(
                dbContext => dbContext
                    .BatchMoveRecords
                    .Include(m => m.MoveRecords)
                    .Page(request)
                    .Select(m => new BatchMoveRecordIndexRowViewModel
                    {
                        BatchMoveRecord = m,
                        MoveRecordCount = m.MoveRecords.Count,
                    })
            )
            .Subscribe<BatchMoveRecord>()
            .Subscribe<InstrumentMoveRecord>()
            .Execute(cancellationToken)
            .ConfigureAwait(false);

            return result;
        });
    }

    /// <summary>
    /// Reports whether the move records on all Return batches with this batch number match, in
    /// count, those on all Issue batches with the same number.
    /// </summary>
    [HttpPost]
    public ApiResponse IsAllAssetsReturned(string batchNo)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // Left as an IQueryable so that each count below runs as its own database query.
            var batchMoveRecords = db.BatchMoveRecords.Where(m => m.BatchNo == batchNo);
            var totalMoveRecordsCount = batchMoveRecords
                .Where(r => r.MoveType == MoveType.Issue)
                .SelectMany(m => m.MoveRecords)
                .Count();

            var totalReturnedMoveRecordsCount = batchMoveRecords
                .Where(r => r.MoveType == MoveType.Return)
                .SelectMany(m => m.MoveRecords)
                .Count();

            // Only totals are compared, not which assets were returned: 5 issued and 3 returned
            // gives false, 5 and 5 gives true, and a batch number with no records at all gives 0
            // and 0, so true.
            var result = totalMoveRecordsCount == totalReturnedMoveRecordsCount;

            return result;
        });
    }

    /// <summary>
    /// Returns the ID of the first Return batch with this batch number, or null when there is none;
    /// issue and repair batches are ignored.
    /// </summary>
    [HttpPost]
    public ApiResponse IsExistingBatchMoveRecord(string batchNo)
    {
        return ApiResponseBuilder.Create(() =>
        {
            var result = db.BatchMoveRecords.FirstOrDefault(r => r.BatchNo == batchNo && r.MoveType == MoveType.Return)?.ID;

            return result;
        });
    }

    /// <summary>
    /// Returns the instrument move records whose BatchMoveRecordId equals the getter's EntityId and
    /// subscribes the caller to them through ApiObservableGetter.
    /// </summary>
    [HttpPost]
    public ApiResponse GetMoveRecords(ApiObservableGetter getter)
    {
        return ApiResponseBuilder.Create(() =>
        {
            var result = getter.GetResponseAndSubscribe(
                db,
                m => m.InstrumentMoveRecords,
                m => m.BatchMoveRecordId == getter.EntityId);

            return result;
        });
    }

    /// <summary>
    /// Batch-level prompt values are matched on BatchMoveRecordId, whereas
    /// GetMovePromptValuesForMoveRecord matches per-record values on MoveRecordId.
    /// </summary>
    [HttpPost]
    public ApiResponse GetBatchMovePromptValues(ApiObservableGetter getter)
    {
        return ApiResponseBuilder.Create(() =>
        {
            var result = getter.GetResponseAndSubscribe(
                db,
                m => m.MovePromptValues,
                m => m.BatchMoveRecordId == getter.EntityId);

            return result;
        });
    }

    /// <summary>
    /// Uses the same GetSourceBatchMoveRecord lookup that CheckCanMove relies on to find the issue
    /// batch behind a non-issue batch.
    /// </summary>
    [HttpPost]
    public ApiResponse GetSourceBatch(string batchNo)
    {
        return ApiResponseBuilder.Create(() =>
        {
            var result = db
                .BatchMoveRecords
                .GetSourceBatchMoveRecord(batchNo)!;

            return result;
        });
    }

    /// <summary>
    /// Reads one uploaded delimited file of HarshawReaderResult rows and writes each row's doses
    /// into the TldResult of the matching TLD move record in the batch, saving everything at the
    /// end.
    /// </summary>
    [HttpPost]
    public ApiResponse UploadHarshawResultsFile(Guid batchMoveId, DateTimeOffset timestamp, List<IFormFile> files)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // The file is read from Request.Form.Files, and exactly one file must be present
            // there.
            if (Request.Form.Files.Count == 0)
            {
                throw new ArgumentException(string.Format(QualaNor.Core.Resources.LocalizedText.BatchMoveRecord_Upload_NoFile));
            }

            if (Request.Form.Files.Count > 1)
            {
                throw new ArgumentException(string.Format(QualaNor.Core.Resources.LocalizedText.BatchMoveRecord_Upload_TooManyFiles));
            }

            // SensorResult is included so that an existing TldResult is updated in place instead
            // of being replaced.
            var batchMoveRecord = db
                .BatchMoveRecords
                .Include(m => m.MoveRecords)
                .ThenInclude(m => m.Asset)
                .Include(m => m.MoveRecords)
                .ThenInclude(m => m.SensorResult)
                .First(m => m.ID == batchMoveId);

            // The using block disposes the upload stream before SaveChanges runs.
            using (var stream = Request.Form.Files.First().OpenReadStream())
            {
                // Generally, the TLD sensor type will be the first in the list.
                var tldSensorType = new TldSensorType().SensorTypes[0];

                // The engine maps each delimited line onto a HarshawReaderResult using the
                // FlatFile attributes declared on that type.
                var engine = new FlatFile.Delimited.Implementation.DelimitedFileEngineFactory().GetEngine<HarshawReaderResult>();

                // ToArray reads the whole file before any row is matched against the batch.
                var sensorResults = engine.Read<HarshawReaderResult>(stream).ToArray();

                // Rows whose SerialNo is empty or "0" are skipped without an error.
                foreach (var result in sensorResults.Where(m => !string.IsNullOrEmpty(m.SerialNo) && m.SerialNo != "0"))
                {
                    // A row matches only an asset of the TLD sensor type with the same serial
                    // number; assets of any other type never match.
                    var moveRecord = batchMoveRecord
                        .MoveRecords
                        .FirstOrDefault(m =>
                            m.Asset.AssetTypeId == tldSensorType.ID
                            && m.Asset.SerialNo == result.SerialNo);

                    if (moveRecord is null)
                    {
                        // One unmatched serial aborts the whole upload before SaveChanges, so no
                        // row in the file is persisted.
                        throw new InvalidOperationException(
                            string.Format(QualaNor.Core.Resources.LocalizedText.BatchMoveRecord_UnableToFindSensor, tldSensorType.DisplayName, result.SerialNo));
                    }

                    // Reuses the stored result when it is already a TldResult; otherwise a new one
                    // replaces whatever was there.
                    var tldResult = (moveRecord.SensorResult as TldResult) ?? new TldResult();

                    tldResult.SerialNo = result.SerialNo;
                    tldResult.Timestamp = timestamp;

                    // Each of the four dose columns becomes a nullable double: blank or whitespace
                    // gives null, and any other text that double.TryParse rejects throws a
                    // FormatException.
                    var doses = new[]
                    {
                        result.Dose1,
                        result.Dose2,
                        result.Dose3,
                        result.Dose4
                    }
                    .Select(m =>
                    {
                        double? dose = null;

                        if (!string.IsNullOrEmpty(m?.Trim()))
                        {
                            // TryParse follows the current culture, so a decimal separator that
                            // culture does not use makes the row fail.
                            if (!double.TryParse(m, out var result))
                            {
                                throw new FormatException(string.Format(QualaNor.Core.Resources.LocalizedText.BatchMoveRecord_Upload_InvalidDose, m));
                            }

                            dose = result;
                        }

                        return dose;
                    })
                    .ToArray();
                    
                    // If only the first two doses are set, put the doses in second and third dose locations as per requirements from Harshaw.
                    if (doses[0].HasValue && doses[1].HasValue && !doses[2].HasValue && !doses[3].HasValue)
                    {
                        // For example, doses "1.5", "2.0", blank, blank become Dose2 = 1.5 and
                        // Dose3 = 2.0, while Dose1 and Dose4 keep their previous values on a
                        // reused result.
                        tldResult.Dose2 = doses[0];
                        tldResult.Dose3 = doses[1];
                    }
                    else
                    {
                        // Every other pattern is copied position by position, nulls included, so a
                        // blank column clears the stored dose.
                        tldResult.Dose1 = doses[0];
                        tldResult.Dose2 = doses[1];
                        tldResult.Dose3 = doses[2];
                        tldResult.Dose4 = doses[3];
                    }

                    // Both the timestamp and the result are set on the tracked move record, so
                    // SaveChanges writes them together.
                    moveRecord.SensorResultDateUpdated = DateTimeOffset.UtcNow;
                    moveRecord.SensorResult = tldResult;
                }
            }

            // Runs once, after every row has been applied, which makes the upload all or nothing.
            db.SaveChanges();
        });
    }

    /// <summary>
    /// Per-record prompt values are matched on MoveRecordId against the getter's EntityId.
    /// </summary>
    [HttpPost]
    public ApiResponse GetMovePromptValuesForMoveRecord(ApiObservableGetter getter)
    {
        return ApiResponseBuilder.Create(() =>
        {
            var result = getter.GetResponseAndSubscribe(
                db,
                m => m.MovePromptValues,
                m => m.MoveRecordId == getter.EntityId);

            return result;
        });
    }

    /// <summary>
    /// Runs the same insert-or-merge path as Save; the form limit is lifted so large batches with
    /// many posted fields still bind.
    /// </summary>
    [HttpPost]
    [RequestFormLimits(ValueCountLimit = int.MaxValue)]
    public ApiResponse SaveExisting(BatchMoveRecord viewModel)
    {
        return Save(viewModel);
    }

    /// <summary>
    /// Inserts the posted batch when its ID is Guid.Empty; otherwise merges it into the stored
    /// batch, replacing the set of move records and updating the batch-level prompt values.
    /// </summary>
    [HttpPost]
    [RequestFormLimits(ValueCountLimit = int.MaxValue)]
    public ApiResponse Save(BatchMoveRecord viewModel)
    {
        // Every lookup uses First, so an unknown MovePromptId or AssetId throws before anything is
        // saved.
        return ApiResponseBuilder.Create(() =>
        {
            // Attach the move prompts to the batch prompt values.
            foreach (var promptValue in viewModel.PromptValues)
            {
                // Resolving MovePrompt is needed before the merge below, which reads
                // MovePrompt.IsPerInstrument and MovePrompt.ID on the posted values.
                promptValue.MovePrompt = db.MovePrompts.First(m => m.ID == promptValue.MovePromptId);
            }

            // Attach the assets and move prompts to the move records.
            foreach (var moveRecord in viewModel.MoveRecords)
            {
                moveRecord.Asset = db
                    .Assets
                    .Include(m => m.Tags)
                    .ThenInclude(m => m.Tag)
                    .First(m => m.ID == moveRecord.AssetId);

                foreach (var promptValue in moveRecord.PromptValues)
                {
                    promptValue.MovePrompt = db.MovePrompts.First(m => m.ID == promptValue.MovePromptId);
                }
            }

            // Guid.Empty is the marker GetNewBatchMoveRecord puts on new batches.
            if (viewModel.ID == Guid.Empty)
            {
                // New batch move record
                viewModel.ID = Guid.NewGuid();

                // FirstOrDefault leaves Zone null when ZoneId matches no zone, and the insert
                // still goes ahead.
                viewModel.Zone = db.Zones.FirstOrDefault(m => m.ID == viewModel.ZoneId);

                db.BatchMoveRecords.Add(viewModel);
            }
            else
            {
                // Existing batch move record
                var entity = db
                    .BatchMoveRecords
                    .Include(m => m.Zone)
                    .Include(m => m.MoveRecords)
                    .Include(m => m.PromptValues)
                    .ThenInclude(m => m.MovePrompt)
                    .First(m => m.ID == viewModel.ID);

                // Update values.
                entity.BatchNo = viewModel.BatchNo;
                entity.IssuePeriod = viewModel.IssuePeriod;
                entity.ZoneId = viewModel.ZoneId;
                entity.MoveType = viewModel.MoveType;

                // Pairs stored and posted move records by ID: a stored record with no posted
                // partner is deleted, a posted one with no stored partner is added, and pairs
                // present on both sides keep their stored values.
                var moveRecords = entity
                    .MoveRecords
                    .FullOuterJoin(viewModel.MoveRecords,
                        m => m.ID,
                        m => m.ID,
                        (
                            m,
                            n) => new
                            {
                                OldItem = m,
                                NewItem = n
                            })
                    .ToArray();
                
                foreach (var record in moveRecords.Where(m => m.NewItem is null))
                {
                    // Prompt values belonging to the deleted record are removed in the same save.
                    db.InstrumentMoveRecords.Remove(record.OldItem);

                    db.MovePromptValues.RemoveAll(m => m.MoveRecordId == record.OldItem.ID);

                    entity.MoveRecords.Remove(record.OldItem);
                }

                foreach (var record in moveRecords.Where(m => m.OldItem is null))
                {
                    entity.MoveRecords.Add(record.NewItem!);
                }

                // Only batch-level prompt values take part; per-instrument values are filtered out
                // of both sides and are handled through the move records instead. Pairing uses the
                // prompt ID, so one value per prompt is expected.
                var promptValues = entity
                    .PromptValues
                    .Where(m => !m.MovePrompt.IsPerInstrument)
                    .FullOuterJoin(viewModel.PromptValues.Where(m => !m.MovePrompt.IsPerInstrument),
                        m => m.MovePrompt.ID,
                        m => m.MovePrompt.ID,
                        (
                            m,
                            n) => new
                            {
                                OldItem = m,
                                NewItem = n
                            })
                    .ToArray();
                
                foreach (var promptValue in promptValues.Where(m => m.NewItem is null))
                {
                    db.MovePromptValues.Remove(promptValue.OldItem!);

                    entity.PromptValues.Remove(promptValue.OldItem!);
                }

                // Values are copied only when both sides are the same prompt value type, among
                // option, boolean and text; any other pairing leaves the stored value unchanged.
                foreach (var promptValue in promptValues.Where(m => m.OldItem != null && m.NewItem != null))
                {
                    if (promptValue.OldItem is OptionMovePromptValue optionMovePromptValueOld &&
                        promptValue.NewItem is OptionMovePromptValue optionMovePromptValueNew)
                    {
                        optionMovePromptValueOld.SelectedOption = optionMovePromptValueNew.SelectedOption;
                    }
                    
                    if (promptValue.OldItem is BooleanMovePromptValue booleanMovePromptValueOld &&
                        promptValue.NewItem is BooleanMovePromptValue booleanMovePromptValueNew)
                    {
                        booleanMovePromptValueOld.Value = booleanMovePromptValueNew.Value;
                    }
                    
                    if (promptValue.OldItem is TextMovePromptValue textMovePromptValueOld &&
                        promptValue.NewItem is TextMovePromptValue textMovePromptValueNew)
                    {
                        textMovePromptValueOld.Value = textMovePromptValueNew.Value;
                    }
                }

                // New batch prompt values are tied explicitly to the stored entity, because the
                // posted object may carry a different or empty batch reference.
                foreach (var promptValue in promptValues.Where(m => m.OldItem is null))
                {
                    promptValue.NewItem!.BatchMoveRecord = entity;
                    promptValue.NewItem!.BatchMoveRecordId = entity.ID;
                    entity.PromptValues.Add(promptValue.NewItem!);
                }
            }
            
            // One SaveChanges covers the insert or the whole merge.
            db.SaveChanges();
        });
    }

    /// <summary>
    /// Checks one scanned asset against the batch being edited and returns the resolved asset
    /// together with every rule it fails; an empty list means the move is allowed.
    /// </summary>
    [HttpPost]
    [RequestFormLimits(ValueCountLimit = int.MaxValue)]
    public ApiResponse CheckCanMove(CheckCanMoveRequest request)
    {
        return ApiResponseBuilder.Create(() =>
        {
            var instrumentMoveRecord = request.InstrumentMoveRecord;
            var batchMoveRecord = request.BatchMoveRecord;
            
            // Guarantees that Asset is set on every existing record, which the duplicate check
            // below depends on when it reads m.Asset.ProbeId.
            if (batchMoveRecord.MoveRecords.Any(m => m.Asset == null))
            {
                throw new NullReferenceException("An instrument move record must have an asset.");
            }
            
            var asset = db
                .Assets
                .Include(m => m.AssetType)
                .Include(m => m.Tags)
                .ThenInclude(m => m.Tag)
                .First(m => m.ID == instrumentMoveRecord.AssetId);

            // A probe with a linked instrument is replaced by that instrument, and the move
            // record's AssetId is rewritten to match, so the returned asset can differ from the
            // one scanned.
            if (asset.AssetType.IsProbe)
            {
                // Check whether the probe has an associated instrument which may have been requested for
                // exchange in place of the probe. If there is an associated instrument, update the move
                // record to be assigned to the instrument rather than the actual probe.
                var hasLinkedAssets = db.Assets.Any(m => m.ProbeId == asset.ID);

                if (hasLinkedAssets)
                {
                    // The asset will be the linked instrument to be used instead of the probe in this move
                    // record. This logic is in use for the extension case where the user prefers to just enter the
                    // detached instrument serial no.
                    asset = db
                        .Assets
                        .Include(m => m.AssetType)
                        .Include(m => m.Tags)
                        .ThenInclude(m => m.Tag)
                        .FirstOrDefault(m => m.ProbeId == asset.ID)!;

                    instrumentMoveRecord.AssetId = asset.ID;
                }
            }

            // Ensure that we have set the asset navigation property because some of the move operation rules
            // will check against this, and it's in any case better to set it for completeness.
            instrumentMoveRecord.Asset = asset;

            // Collects rule objects rather than throwing, so the caller receives every failure at
            // once.
            var result = new List<MoveOperationRule>();

            // Validate that the asset will not be duplicated. Known case covered here is where a
            // linked instrument and the probe are both moved at the same time.
            if (batchMoveRecord.MoveRecords.Any(m =>
                    m.AssetId == asset.ID
                    || m.Asset.ProbeId == asset.ID))
            {
                // The only rule built here that is marked compulsory: the asset, or an instrument
                // whose probe it is, is already in the batch.
                result.Add(new AssetMoveOperationRule
                {
                    Name = string.Format(LocalizedText.BatchMoveRecord_Index_Warning_Probe_LinkedAsset_Duplicate, asset.FullName),

                    IsCompulsory = true,
                });
            }

            // Apply rules on checking whether a batch move record scan is allowed. Apply rules to all accompanying
            // issue, return or repair records as appropriate.
            if (request.BatchMoveRecord.MoveType != MoveType.Issue)
            {
                // Find the source batch move record (accompanying issue).
                var sourceBatchMoveRecord = db
                    .BatchMoveRecords
                    .Include(m => m.MoveRecords)
                    .GetSourceBatchMoveRecord(batchMoveRecord.BatchNo);

                // NB. Should always find such a record if the user manages to save records for a move record other
                // than an issue.
                if (sourceBatchMoveRecord is not null)
                {
                    // Check that the instrument move record is present in the accompanying issue record.
                    var containsInstrumentMoveRecord = sourceBatchMoveRecord
                        .MoveRecords
                        .Any(m =>
                            m.AssetId == instrumentMoveRecord.AssetId);

                    // The asset must appear in the batch's issue record; when no source batch is
                    // found, this check is skipped.
                    if (!containsInstrumentMoveRecord)
                    {
                        result.Add(new AssetMoveOperationRule
                        {
                            Name = LocalizedText.BatchMoveRecord_Index_Warning_AssetMustExistInIssueRecord,
                        });
                    }
                }
            }

            // Source asset must not be issued.
            if (request.InstrumentMoveRecord.Asset is not null && request.InstrumentMoveRecord.Asset.IsIssued)
            {
                // An asset that is currently issued cannot be moved again.
                result.Add(new AssetMoveOperationRule
                {
                    Name = LocalizedText.BatchMoveRecord_Index_Warning_AssetMustBeReturnedBeforeMove,
                });
            }

            // Last issue record must not exist unless asset is returned at the time of the issue.
            if (request.BatchMoveRecord.MoveType == MoveType.Issue)
            {
                // Finds the latest non-repair batch holding this asset that is not the current one
                // and is no later in issue period and creation time; if that batch is an issue,
                // the asset has not been returned since, for example issued in one period with no
                // return before the next issue.
                var lastBatchMoveRecord = db
                    .InstrumentMoveRecords
                    .Where(m => m.AssetId == instrumentMoveRecord.AssetId)
                    .Select(m => m.BatchMoveRecord)
                    .Where(m =>
                        m.ID != batchMoveRecord.ID
                        && m.MoveType != MoveType.Repair
                        && m.IssuePeriod <= batchMoveRecord.IssuePeriod
                        && m.DateCreated <= batchMoveRecord.DateCreated)
                    .OrderByDescending(m => m.IssuePeriod)
                    .ThenByDescending(m => m.DateCreated)
                    .FirstOrDefault();

                if (lastBatchMoveRecord != null
                    && lastBatchMoveRecord.MoveType == MoveType.Issue)
                {
                    result.Add(new AssetMoveOperationRule
                    {
                        Name = LocalizedText.BatchMoveRecord_Index_Warning_AssetMustBeReturnedBeforeIssue,
                    });
                }
            }

            // Evaluate non-batch instrument rules.
            var instrumentRules = db
                .MoveOperationRules
                .Where(m => m.MoveType == MoveType.Any || m.MoveType == batchMoveRecord.MoveType)
                .OfType<AssetMoveOperationRule>()
                .Where(m => m.AssetTypeId == null || m.AssetTypeId == asset.AssetTypeId);

            foreach (var instrumentRule in instrumentRules)
            {
                if (!instrumentRule.Evaluate(instrumentMoveRecord))
                {
                    result.Add(instrumentRule);
                }
            }

            // Evaluate batch rules.
            batchMoveRecord.MoveRecords.Add(instrumentMoveRecord);

            var batchRules = db
                .MoveOperationRules
                .Where(m => m.MoveType == MoveType.Any || m.MoveType == batchMoveRecord.MoveType)
                .OfType<BatchMoveOperationRule>();

            foreach (var batchRule in batchRules)
            {
                if (!batchRule.Evaluate(batchMoveRecord))
                {
                    result.Add(batchRule);
                }
            }

            // The asset is returned so the client can see the instrument substituted for a probe.
            return new { asset, result };
        });
    }

    /// <summary>
    /// Returns the CSV file directly instead of an ApiResponse, covering the move records of every
    /// batch that matches the filter.
    /// </summary>
    [HttpPost]
    [HttpGet]
    public IActionResult DownloadSensorResultsCsv(BatchMoveRecordIndexFilter filter)
    {
        // The filter applies to batches, and SelectMany flattens them into their move records
        // while the query is still unexecuted.
        var records = db
            .BatchMoveRecords
            .Where(filter.GetExpression())
            .SelectMany(m => m.MoveRecords);

        var builder = new SensorResultsCsvBuilder(HttpContext, authcontext);

        // The file name is built from the filter's From and To values.
        builder.SetFileName(filter.From, filter.To);

        builder.AppendRecords(records);

        var result = builder.ToCsvResult();

        return result;
    }
}
