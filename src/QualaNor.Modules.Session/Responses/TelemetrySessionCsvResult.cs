using Sylenix.Logging;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core;
using QualaNor.Core.Classes.Csv;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Extensions;
using QualaNor.Core.Responses.Abstractions;
using QualaNor.Providers;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Classes;
using QualaNor.TableStorage;
using QualaNor.TableStorage.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;


namespace QualaNor.Modules.Session.Responses;

public class TelemetrySessionCsvResult : DoseCsvResult<TelemetrySession>
{
    #region Log

    private static ILogger log => LogHelper.GetLogger<TelemetrySessionCsvResult>();

    #endregion

    private int totalRecords;

    #region ctor

    public TelemetrySessionCsvResult(IEnumerable<TelemetrySession> sessions, IAuthContext authContext, ITableStorage tableStorage, string? fileName = null, bool calculateTotalRecords = true)
        : base(sessions, authContext, tableStorage, fileName, calculateTotalRecords)
    {
    }

    #endregion

    #region Execute result

    /// <summary>
    /// Streams one CSV row per measurement for every sensor in every session.
    /// </summary>
    public override async Task ExecuteResultAsync(ActionContext context)
    {
        try
        {
            // get sensors
            var query = records.SelectMany(session =>
            {
                return session.Assets.Select(m => m.Asset)
                                     .OfType<Sensor>()
                                     .Select(sensor => (sensor, session.DateStarted, session.DateEnded));
            });

            if (calculateTotalRecords)
            {
                // Counts run concurrently, one per sensor per session, and the total is their sum.
                // A session with no end date is still in progress, so it counts up to now.
                var queries = query.Select(async m => await tableStorage.Count(m.sensor, m.DateStarted.UtcDateTime, m.DateEnded?.UtcDateTime ?? DateTime.UtcNow))
                                   .ToArray();

                var recordCounts = await Task.WhenAll(queries);
                totalRecords = recordCounts.Sum(m => m);
            }

            var columns = records.SelectMany(m => m.Assets)
                                  .Select(m => m.Asset)
                                  .OfType<Sensor>()
                                  .Select(m => m.SensorType)
                                  .Select(m => m)
                                  .Distinct()
                                  .ToDictionary(sensorType => sensorType,
                                                sensorType =>
                                                {
                                                    // Columns are built once per distinct sensor type,
                                                    // so sessions sharing a type reuse the same header
                                                    // set.
                                                    var columns = sensorType.MeasurementProperties.Select(p => new CsvColumn(context.HttpContext, displaySettings, p.PropertyInfo))
                                                                                                  .ToList();

                                                    columns.UpdateLocationColumn(context, displaySettings);
                                                    columns.UpdateInfoColumn(context, displaySettings);

                                                    return columns.ToArray();
                                                });

            // Header order must match row order: common session headers first, then each sensor
            // type's columns in the same dictionary order used when writing rows.
            var commonColumns = GetCommonColumns(context);
            var headers = commonColumns.Select(m => m.Header).Concat(columns.SelectMany(m => m.Value)
                                                                                             .Select(m => m.Header))
                                                                              .ToArray();

            context.HttpContext.Response.Headers.SetHttpFileName(fileName);

            // Encoding.UTF8 writes the byte order mark first, so spreadsheet programs detect the
            // encoding instead of guessing a legacy code page. Disposed asynchronously: the response
            // allows no synchronous writes.
            await using var streamWriter = new StreamWriter(context.HttpContext.Response.Body, Encoding.UTF8);

            // Writes the CSV header
            await streamWriter.WriteAsync(string.Join(',', headers.Select(h => $"\"{h.Replace("\"", "\"\"")}\"")));

            var culture = CultureInfo.GetCultureInfo(displaySettings.CultureName);

            // When original time zones are kept, timezone stays null; otherwise the client's time
            // zone applies (UTC when the client sends none).
            TimeZoneInfo? timezone = displaySettings.UseOriginalTimeZoneForExportedCsv ? null : context.HttpContext.GetClientTimeZone()
                                          ?? throw new NullReferenceException("Account Timezone is not configured. There needs to be a Time Zone configured in Preferences.");

            // Iterate through data
            foreach (var session in records)
            {
                // Get common session data to add to each row
                var sessionData = commonColumns
                                      .Select(m => m.GetDisplayValue(session, culture))
                                      .ToList();
                
                foreach (var sensor in session.Assets.Select(m => m.Asset)
                                                     .OfType<Sensor>())
                {
                    // get subset of data; a session still in progress runs up to now
                    var measurements = await tableStorage.GetMeasurements(sensor, timezone, session.DateStarted.UtcDateTime, session.DateEnded?.UtcDateTime ?? DateTime.UtcNow);

                    foreach (var measurement in measurements.OfType<Measurement>())
                    {
                        // data
                        List<string> data = sessionData.ToList();
                        
                        // Every row carries all sensor types' columns in dictionary order; only
                        // the current sensor's type gets values, the rest stay empty so values
                        // line up under their headers.
                        data.AddRange(columns.SelectMany(kvp => kvp.Value.Select(column => kvp.Key == sensor.SensorType ? column.GetDisplayValue(measurement, culture) : string.Empty)));

                        // send data
                        await streamWriter.WriteAsync("\r\n" + string.Join(',', data.Select(m => $"\"{m.Replace("\"", "\"\"")}\"")));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            // Errors are logged and rethrown; the response body may already be partly written, so
            // the server then ends the download as broken instead of as a complete file.
            log.LogError(ex, $"An error occurred when writing the session dose CSV result.");
            throw;
        }
    }

    #endregion

    /// <summary>
    /// The session's own columns, which lead every row: when it started and ended, and its zone.
    /// </summary>
    private CsvColumn[] GetCommonColumns(ActionContext context) =>
    [
        new CsvColumn(context.HttpContext, displaySettings, typeof(TelemetrySession).GetProperty(nameof(TelemetrySession.DateStarted))),
        new CsvColumn(context.HttpContext, displaySettings, typeof(TelemetrySession).GetProperty(nameof(TelemetrySession.DateEnded))),
        new CsvColumn(context.HttpContext, displaySettings, typeof(TelemetrySession).GetProperty(nameof(TelemetrySession.Zone)), typeof(Zone).GetProperty(nameof(Zone.Name))),
    ];
}
