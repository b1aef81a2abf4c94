/*
 * Serves HTTP endpoints over instrument move records: paged and observable queries that also
 * subscribe the caller to changes, a licence-gated lookup by sensor, a save, a sensor-results CSV
 * export, and a TLD list export. The filter-based endpoints all build their query from the
 * filter's GetExpression. Both TLD endpoints follow the same steps: load a batch with its move
 * records and prompt values; for an unirradiated batch, add records from the batch that
 * GetSourceBatchMoveRecord finds by batch number; then work on option prompt answers in memory.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Models;
using Sylenix.Logging;
using Sylenix.Mvc.Builders;
using Sylenix.Mvc.Responses;
using Sylenix.Observable.Models;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.MeltaVio.Models.Filters;
using Sylenix.Linq;
using QualaNor.Core.DbModels.MovePrompts;
using Sylenix.Observable;
using QualaNor.Core.Authentication;

namespace QualaNor.Modules.MeltaVio.Controllers;

public class InstrumentMoveRecordsController : ApiController<CoreDbContext, InstrumentMoveRecord>
{
    private readonly IAuthContext authcontext;
    private readonly ILicenseHelper licenseHelper;
    private static ILogger log => LogHelper.GetLogger<InstrumentMoveRecordsController>();

    public InstrumentMoveRecordsController(CoreDbContext dbContext, IAuthContext authcontext, ILicenseHelper licenseHelper)
        : base(dbContext)
    {
        this.authcontext = authcontext;
        this.licenseHelper = licenseHelper;
    }

    [HttpPost]
    public Task<ApiResponse<PagingResponse<InstrumentMoveRecordIndexRowViewModel>>> GetFilteredInstrumentMoveRecords(PagingRequest<InstrumentMoveRecord, InstrumentMoveRecordIndexFilter> request, CancellationToken cancellationToken)
    {
        // Each row carries the record with its batch, asset and the batch's zone. The response
        // also subscribes the caller to InstrumentMoveRecord changes before the query runs.
        return ApiResponseBuilder.Create<PagingResponse<InstrumentMoveRecordIndexRowViewModel>>(async () => await this.BuildDbQuery(dbContext => dbContext.InstrumentMoveRecords.Page(request).Select(m => new InstrumentMoveRecordIndexRowViewModel
        {
            InstrumentMoveRecord = m,
            BatchMoveRecord = m.BatchMoveRecord,
            Asset = m.Asset,
            Zone = m.BatchMoveRecord.Zone
        })).Subscribe<InstrumentMoveRecord>().Execute(cancellationToken).ConfigureAwait(false));
    }

    [HttpPost]
    public ApiResponse<ObservableResponse<InstrumentMoveRecord>> GetInstrumentMoveRecords(InstrumentMoveRecordIndexFilter filter)
    {
        Expression<Func<InstrumentMoveRecord, bool>> expression = filter.GetExpression();
        return GetManyWhere(filter, expression);
    }

    [HttpPost]
    public ApiResponse GetMoveRecordsForSensor(ApiObservableGetter<Guid> getter)
    {
        return ApiResponseBuilder.Create<ObservableResponse<InstrumentMoveRecord>>(() =>
        {
            // Stays null when the scope lacks a licence for the module, so unlicensed callers get
            // a response with no data and no subscription.
            ObservableResponse<InstrumentMoveRecord>? response = null;

            var modules = db.GetLicencedModulesForScope(licenseHelper);

            var licensed = modules.Any(m => m.Module.TypeName == "QualaNor.Modules.MeltaVio");

            if (licensed)
            {
                response = getter.GetResponseAndSubscribe(db,
                    m => m.InstrumentMoveRecords,
                    m => m.AssetId == getter.EntityId);
            }

            return response;
        });
    }

    [HttpPost]
    public ApiResponse Save(InstrumentMoveRecord viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // An empty ID marks a new record, which gets a fresh ID before it is added.
            if (viewModel.ID == Guid.Empty)
            {
                viewModel.ID = Guid.NewGuid();
                db.InstrumentMoveRecords.Add(viewModel);
            }
            else
            {
                // First throws when no record has this ID. On update only AssetId is copied from
                // the posted model; its other fields are ignored.
                var existing = db.InstrumentMoveRecords.First(m => m.ID == viewModel.ID);
                existing.AssetId = viewModel.AssetId;
            }

            db.SaveChanges();
        });
    }

    [HttpPost]
    [HttpGet]
    public IActionResult DownloadSensorResultsCsv(InstrumentMoveRecordIndexFilter filter)
    {
        var query = db.InstrumentMoveRecords.Where(filter.GetExpression());

        var builder = new SensorResultsCsvBuilder(HttpContext, authcontext);

        // The file name is built from the upload date range in the filter.
        builder.SetFileName(filter.ResultsUploadedFrom, filter.ResultsUploadedTo);
        builder.AppendRecords(query);

        return builder.ToCsvResult();
    }

    [HttpPost]
    public ApiResponse GetTldListFilterOptions(Guid batchId)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // Loads each move record's prompt values and their prompts, so descriptions can be
            // read after the query has run.
            var query = db.BatchMoveRecords
            .Include(m => m.MoveRecords)
                .ThenInclude(m => m.PromptValues)
                    .ThenInclude(m => m.MovePrompt);

            var batchMoveRecord = query.First(m => m.ID == batchId);
            var moveRecords = batchMoveRecord.MoveRecords.AsEnumerable();

            // An unirradiated batch also offers options answered in its source batch, if one is
            // found.
            if (batchMoveRecord.MoveType == MoveType.Unirradiated)
            {
                var sourceBatchMoveRecord = query.GetSourceBatchMoveRecord(batchMoveRecord.BatchNo);
                if (sourceBatchMoveRecord != null)
                {
                    moveRecords = moveRecords.Concat(sourceBatchMoveRecord.MoveRecords);
                }
            }

            // Groups option answers by prompt and gives each prompt its description and its
            // distinct selected options. For example, answers "A", "A" and "B" to prompt P give
            // (P, P's description, {A, B}).
            var options = moveRecords.SelectMany(m => m.PromptValues)
                                     .OfType<OptionMovePromptValue>()
                                     .GroupBy(m => m.MovePromptId)
                                     .Select(m => (MovePromptId: m.First().MovePromptId,
                                                   Description: m.First().MovePrompt.Description,
                                                   Options: m.Select(n => n.SelectedOption).Distinct()));

            return options;
        });
    }

    [HttpPost]
    public CsvResult<dynamic> DownloadTldList(TldListRequest request)
    {
        var fileName = @"TLDlist.txt";
        var query = db.BatchMoveRecords
            .Include(m => m.MoveRecords)
                .ThenInclude(m => m.PromptValues)
                    .ThenInclude(m => m.MovePrompt)
            .Include(m => m.MoveRecords)
                .ThenInclude(m => m.Asset);

        var batchMoveRecord = query.First(m => m.ID == request.BatchId);

        // Only records whose asset matches the requested sensor type go into the list.
        var moveRecords = batchMoveRecord.MoveRecords.Where(m => m.Asset.AssetTypeId == request.SensorTypeId).AsEnumerable();

        if (batchMoveRecord.MoveType == MoveType.Unirradiated)
        {
            var sourceBatchMoveRecord = query.GetSourceBatchMoveRecord(batchMoveRecord.BatchNo);
            if (sourceBatchMoveRecord != null)
            {
                foreach (var instrumentMoveRecord in moveRecords)
                {
                    // For an unirradiated batch, each record takes on the prompt answers of a
                    // source-batch record for the same asset. This change is made only to the
                    // loaded objects, so the source answers can be used by the filter below.
                    if (sourceBatchMoveRecord.MoveRecords.Any(m => m.AssetId == instrumentMoveRecord.AssetId, out var unirradiatedMoveRecord))
                    {
                        instrumentMoveRecord.PromptValues = instrumentMoveRecord.PromptValues.Concat(unirradiatedMoveRecord.PromptValues).ToArray();
                    }
                }
            }
        }

        // Selections with no chosen option are dropped, and a null array counts as no selections.
        var selectedOptions = request.SelectViewModels?.Where(n => n.SelectedOption != null) ?? Enumerable.Empty<TldListSelectViewModel>();

        // A record passes only if it has a matching option answer for every selection. For
        // example, selections {P1: "A", P2: "B"} need both answers. With no selections, All is
        // true, so every record passes.
        var filteringMoveRecords = moveRecords.Where(m => selectedOptions.All(n => m.PromptValues.OfType<OptionMovePromptValue>().Any(v => v.MovePromptId == n.MovePromptId && v.SelectedOption == n.SelectedOption)));

        // The output has one SerialNo column, sorted by serial number.
        var records = filteringMoveRecords.OrderBy(m => m.Asset.SerialNo).Select(m => new
        {
            SerialNo = m.Asset.SerialNo
        });

        return new CsvResult<dynamic>(records, fileName, true, true);
    }
}

public class TldListRequest
{
    [Required]
    public Guid BatchId { get; set; }
    [Required]
    public Guid SensorTypeId { get; set; }
    /// <summary>
    /// Optional option filters, each a prompt and a wanted answer.
    /// </summary>
    public TldListSelectViewModel[]? SelectViewModels { get; set; }
}

public class TldListSelectViewModel
{
    public Guid MovePromptId { get; set; }
    public string? SelectedOption { get; set; }
}
