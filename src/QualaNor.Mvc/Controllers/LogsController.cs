/*
 * Lets authorized users read stored log messages through two POST endpoints. The first returns log
 * entries fetched with a fixed argument of 200, wrapped in an API response. The second checks a
 * date range, fetches the entries in that range and formats each as one text line. It then puts a
 * header and a blank line in front and returns the lines as a named download.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Mvc.Responses;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Mvc.Models;
using QualaNor.TableStorage;
using QualaNor.Mvc.Resources;
using Microsoft.AspNetCore.Authorization;

namespace QualaNor.Mvc.Controllers
{
    [Authorize]
    public class LogsController : Controller
    {
        private readonly ITableStorage tableStorage;
        private readonly LogFileBuilder logFileBuilder;

        public LogsController(ITableStorage tableStorage, LogFileBuilder logFileBuilder)
        {
            this.tableStorage = tableStorage;
            this.logFileBuilder = logFileBuilder;
        }

        [HttpPost]
        public async Task<ApiResponse> GetLogs()
        {
            return await ApiResponseBuilder.Create(async () =>
            {
                LogMessage[] logItems = await this.tableStorage.GetLogs(200).ConfigureAwait(false);

                return logItems;
            }).ConfigureAwait(false);
        }

        [HttpPost]
        public async Task<IActionResult> DownloadLogs(DataHistoryRequest requestModel)
        {
            // An unbound or omitted date stays at its default value, so it is rejected here before
            // the range is compared.
            if (requestModel == null || !ModelState.IsValid ||
                requestModel.FromDate == default ||
                requestModel.ToDate == default)
            {
                return BadRequest(new ApiResponse
                {
                    Successful = false,
                    Message = LocalizedText.Log_DownloadLogs_InvalidDates
                });
            }


            // Equal dates pass this check, so a single-instant range is allowed.
            if (requestModel.FromDate > requestModel.ToDate)
            {
                return BadRequest(new ApiResponse
                {
                    Successful = false,
                    Message = LocalizedText.Log_DownloadLogs_FromDateAfterToDate
                });
            }

            // Default date formatting can produce slashes and colons, which are not valid in file
            // names, so both become hyphens.
            string fileName = string.Format(
                "{0} ({1} to {2}).txt",
                "QualaNor logs",
                requestModel.FromDate,
                requestModel.ToDate)
                .Replace("/", "-")
                .Replace(":", "-");

            LogMessage[] logs = await tableStorage.GetLogs(requestModel.FromDate, requestModel.ToDate)
                                                    .ConfigureAwait(false);

            string header = logFileBuilder.GetHeader();

            // Thread id 7 prints as 007, and the bracketed level is left-aligned in 7 characters,
            // so "[Info]" gains one trailing space. Exception text follows on a new line.
            var lines = logs.Select(m => new { Line = $"{m.Timestamp:dd/MM/yyyy HH:mm:ss.fff} [{m.ThreadId:000}] {$"[{m.LogLevel}]",-7} {m.LogName} - {m.Message}" + (m.Exception == null ? String.Empty : Environment.NewLine + m.Exception.ToFormattedString()) });

            // These rows use the same anonymous type with a single Line property as the log rows,
            // which lets Concat join the two sequences.
            lines = new[] { new { Line = header }, new { Line = String.Empty } } // Ensure we have an empty line
                            .Concat(lines);

            return new CsvResult<object>(lines, fileName, true, true);
        }
    }
}
