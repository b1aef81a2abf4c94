using System.Globalization;
using System.Reflection;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Classes.Csv;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.SensorTypes.Classes;

namespace QualaNor.Modules.MeltaVio.Controllers;

/// <summary>
/// Builds the CSV of the sensor results uploaded against instrument moves: one row per move record
/// that has a result, with the batch, the asset and then the result's own properties. Records
/// whose results are of different types share one file; each row fills only its own type's columns.
/// </summary>
public class SensorResultsCsvBuilder
{
    private readonly HttpContext httpContext;
    private readonly DisplaySettings displaySettings;
    private readonly List<InstrumentMoveRecord> records = new();
    private string fileName = "Sensor results.csv";

    public SensorResultsCsvBuilder(HttpContext httpContext, IAuthContext authContext)
    {
        this.httpContext = httpContext;
        this.displaySettings = DisplaySettings.GetDisplaySettings(authContext);
    }

    /// <summary>
    /// Names the file after the period it covers, in the client's local time; an open end runs to
    /// now.
    /// </summary>
    public void SetFileName(DateTime? from, DateTime? to)
    {
        fileName = $"Sensor results {httpContext.ToClientLocalTime(from):yyyy-MM-dd} to {httpContext.ToClientLocalTime(to ?? DateTime.UtcNow):yyyy-MM-dd}.csv";
    }

    /// <summary>
    /// Adds the records that have a result, ordered by batch number and serial number.
    /// </summary>
    public void AppendRecords(IQueryable<InstrumentMoveRecord> query)
    {
        records.AddRange(query
            .Where(m => m.SensorResultId != null)
            .Include(m => m.Asset)
            .Include(m => m.SensorResult)
            .Include(m => m.BatchMoveRecord)
            .OrderBy(m => m.BatchMoveRecord.BatchNo)
            .ThenBy(m => m.Asset.SerialNo)
            .ToList());
    }

    public IActionResult ToCsvResult()
    {
        var culture = CultureInfo.GetCultureInfo(displaySettings.CultureName);
        PropertyInfo Property<T>(string name) => typeof(T).GetProperty(name);

        var commonColumns = new[]
        {
            new CsvColumn(httpContext, displaySettings, Property<InstrumentMoveRecord>(nameof(InstrumentMoveRecord.BatchMoveRecord)), Property<BatchMoveRecord>(nameof(BatchMoveRecord.BatchNo))),
            new CsvColumn(httpContext, displaySettings, Property<InstrumentMoveRecord>(nameof(InstrumentMoveRecord.Asset)), Property<Asset>(nameof(Asset.SerialNo))),
            new CsvColumn(httpContext, displaySettings, Property<InstrumentMoveRecord>(nameof(InstrumentMoveRecord.SensorResultDateUpdated))),
        };

        // One column set per result type, in the same order for the header and every row.
        var resultProperty = Property<InstrumentMoveRecord>(nameof(InstrumentMoveRecord.SensorResult));
        var resultColumns = records
            .Select(m => m.SensorResult.GetType())
            .Distinct()
            .ToDictionary(type => type, type => MeasurementPropertyInfo.GetPropertiesForType(type)
                .Select(p => new CsvColumn(httpContext, displaySettings, resultProperty, p.PropertyInfo))
                .ToArray());

        var csv = new StringBuilder();
        csv.AppendLine(ToCsvLine(commonColumns.Concat(resultColumns.SelectMany(m => m.Value)).Select(m => m.Header)));

        foreach (var record in records)
        {
            csv.AppendLine(ToCsvLine(commonColumns.Select(column => column.GetDisplayValue(record, culture))
                .Concat(resultColumns.SelectMany(kvp => kvp.Value.Select(column =>
                    kvp.Key == record.SensorResult.GetType() ? column.GetDisplayValue(record, culture) : string.Empty)))));
        }

        // The byte order mark lets spreadsheet programs detect UTF-8.
        var content = Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(csv.ToString())).ToArray();
        return new FileContentResult(content, "text/csv") { FileDownloadName = fileName };
    }

    private static string ToCsvLine(IEnumerable<string> values)
        => string.Join(",", values.Select(m => $"\"{(m ?? string.Empty).Replace("\"", "\"\"")}\""));
}
