/*
 * Builds instrument movement reports as API responses. Each POST action picks a localized title
 * and a base query of instrument move records, then passes both to a shared routine. That routine
 * applies the request filter and loads related data. It groups the records by issue period and
 * zone into sections with sorted rows and per-section totals. It then adds grand totals summed
 * across all sections.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Microsoft.Linq.Translations;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.MovePrompts;
using QualaNor.Core.DbModels.MovePrompts.Abstractions;
using QualaNor.Modules.MeltaVio.Models.Filters;
using QualaNor.Modules.MeltaVio.Resources;
using QualaNor.SensorTypes.Tld;
using SmartFormat;

namespace QualaNor.Modules.MeltaVio.Controllers;

public class MeltaVioReportsController : Controller
{
    private readonly CoreDbContext db;
    private static ILogger log => LogHelper.GetLogger<MovePromptsController>();

    public MeltaVioReportsController(CoreDbContext dbContext)
    {
        db = dbContext;
    }

    [HttpPost]
    public ApiResponse GetIssuedNotReturned(BatchMoveRecordIndexFilter filter)
    {
        return ApiResponseBuilder.Create(() =>
        {
            string reportTitle = LocalizedText.Reports_IssuedNotReturned_Title;
            var instrumentMoveRecords = db.InstrumentMoveRecords.GetIssuedNotReturned();

            return GetMoveRecordsReportData(reportTitle, filter, instrumentMoveRecords);
        });
    }

    [HttpPost]
    public ApiResponse GetIssued(BatchMoveRecordIndexFilter filter)
    {
        return ApiResponseBuilder.Create(() =>
        {
            string reportTitle = LocalizedText.Reports_Issued_Title;
            // Only records whose batch move type is Issue pass this filter, so this report's
            // return and transfer totals come out as zero.
            var instrumentMoveRecords = db.InstrumentMoveRecords.Where(m => m.BatchMoveRecord.MoveType == MoveType.Issue);

            return GetMoveRecordsReportData(reportTitle, filter, instrumentMoveRecords);
        });
    }

    /// <summary>
    /// Runs the filtered query with its includes, loads prompt data entity by entity, and then does
    /// all grouping, sorting and summing in memory.
    /// </summary>
    private object GetMoveRecordsReportData(string reportTitle, BatchMoveRecordIndexFilter filter, IQueryable<InstrumentMoveRecord> instrumentMoveRecords)
    {
        var moveRecords = instrumentMoveRecords
            .Include(m => m.Asset.AssetType)
            .Include(m => m.SensorResult)
            .Include(m => m.BatchMoveRecord.Zone.Customer)
            .Include(m => m.BatchMoveRecord.Zone.Facility)
            .Where(filter.GetExpression<InstrumentMoveRecord>(m => m.BatchMoveRecord))
            .WithTranslations()
            .ToList();

        // Prompt values are not part of the includes above, so each record's collection is loaded
        // here with one query per record.
        foreach(var m in moveRecords) {
            db.Entry(m).Collection(b => b.PromptValues).Load();
        }

        // Each loaded prompt value then gets its prompt, again one query per value. The prompt IDs
        // and descriptions used below come from these loads.
        foreach(var m in moveRecords.SelectMany(m => m.PromptValues))
        {
            db.Entry(m).Reference(b => b.MovePrompt).Load();
        }

        // This sequence is deferred and is re-evaluated wherever it is used below. Distinct
        // compares prompts by reference, which merges duplicates because the tracking context
        // returns one instance per key.
        var movePrompts = moveRecords.SelectMany(m => m.PromptValues).Select(m => m.MovePrompt).Distinct();
        // Each section covers one issue period and zone, and its header is the month name,
        // four-digit year and zone name. Rows sort first by the selected option of the first
        // distinct prompt. They then sort by numeric serial, with non-numeric serials moved last
        // as int.MaxValue, and finally by the serial string. For example, serials "10", "9" and
        // "A1" sort as 9, 10, A1. Each row lists every option prompt, and the value is null where
        // the record has no answer. The dose total adds MaxDose only for TLD results and counts
        // any other result as 0.
        var rpt = moveRecords.GroupBy(m => new { m.BatchMoveRecord.IssuePeriod, m.BatchMoveRecord.ZoneId })
            .Select(group => new
            {
                Header = group.Select(m => $"{m.BatchMoveRecord.IssuePeriod:MMMM yyyy} - {m.BatchMoveRecord.Zone.Name}").First(),
                Rows = group
                .OrderBy(m => m.PromptValues.OfType<OptionMovePromptValue>().Where(v => v.MovePromptId == movePrompts.Select(p => p.ID).FirstOrDefault()).Select(v => v.SelectedOption).FirstOrDefault())
                .ThenBy(m => int.TryParse(m.Asset.SerialNo, out var serialNo) ? serialNo : int.MaxValue)
                .ThenBy(m => m.Asset.SerialNo)
                .Select(m => new
                {
                    m.BatchMoveRecord.BatchNo,
                    m.AssetId,
                    AssetName = m.Asset.FullName,
                    m.BatchMoveRecord.ZoneId,
                    FacilityName = m.BatchMoveRecord.Zone.Facility != null ? m.BatchMoveRecord.Zone.Facility.Name : "",
                    CustomerName = m.BatchMoveRecord.Zone.Customer != null ? m.BatchMoveRecord.Zone.Customer.Name : "",
                    CustomerId = m.BatchMoveRecord.Zone.Customer != null ? m.BatchMoveRecord.Zone.CustomerId : Guid.Empty,
                    m.BatchMoveRecord.Zone.Name,
                    m.BatchMoveRecord.IssuePeriod,
                    m.BatchMoveRecord.MoveType,
                    m.SensorResult,
                    m.DateCreated,
                    MovePromptValues = movePrompts.OfType<OptionMovePrompt>().Select(p => new
                    {
                        p.ID,
                        p.Description,
                        Value = m.PromptValues.OfType<OptionMovePromptValue>().FirstOrDefault(v => v.MovePromptId == p.ID)?.SelectedOption
                    })
                })
                .ToList(),
                Totals = new
                {
                    IssueCount = group.Count(n => n.BatchMoveRecord.MoveType == MoveType.Issue),
                    ReturnCount = group.Count(n => n.BatchMoveRecord.MoveType == MoveType.Return),
                    TransferCount = group.Count(n => n.BatchMoveRecord.MoveType == MoveType.Transfer),
                    TotalDose = group.Sum(n => (n.SensorResult as TldResult)?.MaxDose ?? 0)
                }
            })
            .OrderBy(m => m.Header)
            .ToList();

        // Grand totals are the sums of the section totals, so they cover only records that passed
        // the filter.
        var reportData = new
        {
            Title = reportTitle,
            Report = rpt,
            Totals = new
            {
                IssueCount = rpt.Sum(m => m.Totals.IssueCount),
                ReturnCount = rpt.Sum(m => m.Totals.ReturnCount),
                TransferCount = rpt.Sum(m => m.Totals.TransferCount),
                TotalDose = rpt.Sum(m => m.Totals.TotalDose)
            }
        };
        return reportData;
    }
}
