/*
 * Streams a CSV download of sensor measurements for issue/return records, with one row per
 * measurement read from table storage within each record's issue-to-return window. It first awaits
 * table storage count calls for every sensor-backed record. It then builds one column set per
 * distinct sensor type from that type's measurement properties and joins the sets into a single
 * wide header. Each row spans every type's columns but fills only those of its own sensor's type.
 * Values are formatted with a request-local culture when one is available, and failures are logged
 * and rethrown.
 */
using Sylenix.Logging;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using QualaNor.Authentication;
using QualaNor.Core.Classes.Csv;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.DbModels;
using QualaNor.Core.Responses.Abstractions;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Classes;
using QualaNor.SensorTypes.Tld;
using QualaNor.TableStorage;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
namespace QualaNor.Modules.IssueReturn.Responses
{
    public class IssueReturnCsvResult : DoseCsvResult<IssueReturnRecord>
    {
        private static Microsoft.Extensions.Logging.ILogger log => LogHelper.GetLogger<IssueReturnCsvResult>();
        public IssueReturnCsvResult(IEnumerable<IssueReturnRecord> records, IAuthContext authContext,
            ITableStorage tableStorage, string fileName = null, bool calculateTotalRecords = true)
            : base(records, authContext, tableStorage, fileName, calculateTotalRecords)
        {
        }

        public override async Task ExecuteResultAsync(ActionContext context)
        {
            // Each record with a sensor asset must have both DateIssued and DateReturned set,
            // since .Value on an empty nullable throws here before anything is written.
            var countTasks = records.Where(m => m.Asset is Sensor)
                .Select(async record => await tableStorage.Count((Sensor)record.Asset, record.DateIssued.Value.UtcDateTime, record.DateReturned.Value.UtcDateTime).ConfigureAwait(false));
            await Task.WhenAll(countTasks).ConfigureAwait(false);

            // Keys are distinct sensor types. The header and every row enumerate this same
            // unmodified dictionary, so their column order matches.
            var sensorTypes = records
                .Select(m => m.Asset)
                .OfType<Sensor>()
                .Select(m => m.SensorType)
                .Distinct()
                .ToDictionary(sensorType => sensorType, sensorType =>
                {
                    var sensorColumns = sensorType.MeasurementProperties
                        .Select(p => new CsvColumn(context.HttpContext, displaySettings, p.PropertyInfo)).ToList();
                    sensorColumns.UpdateLocationColumn(context, displaySettings);
                    sensorColumns.UpdateInfoColumn(context, displaySettings);
                    return sensorColumns.ToArray();
                });

            // The header width is the total of all types' columns. For example, types with 2 and 3
            // columns give a 5-column file.
            var columns = sensorTypes.SelectMany(kvp => kvp.Value).ToArray();

            // Output the CSV file.
            var response = context.HttpContext.Response;
            response.ContentType = Sylenix.Core.Constants.CsvContentTypeCharsetUtf8;

            // Falls back to report.csv when no file name was passed in.
            response.Headers.SetHttpFileName(fileName ?? "report.csv");

            // Disposing the writer at the end of the method flushes any buffered rows to the
            // response body.
            using var streamWriter = new StreamWriter(response.Body, System.Text.Encoding.UTF8);

            // Uses the registered local culture provider if there is one, otherwise the current
            // thread's culture.
            var culture = context.HttpContext.RequestServices.GetService<ILocalCultureProvider>()?.GetLocalCulture() ?? System.Threading.Thread.CurrentThread.CurrentCulture;

            try
            {
                // Write out the headers.
                await streamWriter.WriteLineAsync(string.Join(",", columns.Select(m => m.Header).Select(m => string.Format("\"{0}\"", m.Replace("\"", "\"\""))))).ConfigureAwait(false);
                foreach (var record in records)
                {
                    // Records whose asset is not a sensor add no rows.
                    var sensor = record.Asset as Sensor;
                    if (sensor == null)
                        continue;

                    // Only measurements inside the issue/return window are read.
                    var measurements = await tableStorage.Select(sensor, record.DateIssued.Value.UtcDateTime, record.DateReturned.Value.UtcDateTime).ConfigureAwait(false);
                    foreach (var measurement in measurements)
                    {
                        // Each row covers every type's columns, but only this sensor's type is
                        // filled. For example, with type A (2 columns) and type B (3 columns), a B
                        // reading gives "","",b1,b2,b3.
                        List<string> rowData = sensorTypes.SelectMany(kvp => kvp.Value.Select(column =>
                            sensor.SensorType == kvp.Key ? column.GetDisplayValue(measurement, culture) : string.Empty))
                            .ToList();
                        // Uses the same quoting as the header, so an empty cell from another
                        // sensor type is written as "".
                        var csvRowStr = string.Join(",", rowData.Select(m => string.Format("\"{0}\"", m.Replace("\"", "\"\""))));

                        if (!string.IsNullOrWhiteSpace(csvRowStr))
                            await streamWriter.WriteLineAsync(csvRowStr).ConfigureAwait(false);
                    }
                }
            }
            catch (Exception ex)
            {
                log.Error(m => m("An error occurred when writing the issue/return CSV result."), ex);
                // Rethrown so the response fails: rows already sent cannot be recalled, but the
                // server then ends the download as broken instead of as a complete file.
                throw;
            }
        }
    }
}
