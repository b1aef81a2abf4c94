/*
 * Writes screenshots, downloaded record files and log files onto a removable storage device, each
 * kind in its own subfolder under one export directory. Every export opens its destination through
 * RemovableStorageDevice.OpenFileForWrite with a relative path and copies a source stream into it.
 * Record exports take their file name from the response's Content-Disposition header, with invalid
 * characters replaced and machine information prepended. Dose and session exports share
 * ExportRecordsAsync, which reports per-line progress only when the server sends a TotalRecords
 * header.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using BraviTra.Core.Extensions;
using BraviTra.Core.Services.Storage;

namespace BraviTra.Core.Services
{
    public class FileExporter
    {
        /// <summary>
        /// Same buffer size that Stream.CopyToAsync uses by default.
        /// </summary>
        private const int DEFAULT_COPY_BUFFER_SIZE = 81920;

        /// <summary>
        /// Root folder on the device; every export path below is relative to it.
        /// </summary>
        private static readonly string EXPORT_DIRECTORY_NAME = "BraviTra";
        private static readonly string SCREENSHOTS_EXPORT_DIRECTORY_PATH = Path.Combine(EXPORT_DIRECTORY_NAME, "Screenshots");
        private static readonly string DOSE_RECORDS_EXPORT_DIRECTORY_PATH = Path.Combine(EXPORT_DIRECTORY_NAME, "Dose Records");
        private static readonly string SESSION_RECORDS_EXPORT_DIRECTORY_PATH = Path.Combine(EXPORT_DIRECTORY_NAME, "Session Records");
        private static readonly string ISSUE_RETURN_RECORDS_EXPORT_DIRECTORY_PATH = Path.Combine(EXPORT_DIRECTORY_NAME, "Issue Return Records");
        private static readonly string LOGS_EXPORT_DIRECTORY_PATH = Path.Combine(EXPORT_DIRECTORY_NAME, "Logs");

        private readonly RemovableStorageDevice storageDevice;
        private static ILogger log => LogHelper.GetLogger<FileExporter>();

        public FileExporter(RemovableStorageDevice storageDevice)
        {
            this.storageDevice = storageDevice;
        }

        public async Task ExportScreenshots(IEnumerable<IFile> screenshots, CancellationToken cancellationToken)
        {
            foreach (var screenshot in screenshots)
            {
                var destinationRelativeFilePath = Path.Combine(SCREENSHOTS_EXPORT_DIRECTORY_PATH, screenshot.Name);

                // Both streams are closed at the end of the using block, before Delete runs, so
                // the source is no longer open when it is removed.
                using (var readStream = await screenshot.OpenRead().ConfigureAwait(false))
                using (var writeStream = await storageDevice.OpenFileForWrite(destinationRelativeFilePath).ConfigureAwait(false))
                {
                    await readStream.CopyToAsync(writeStream, DEFAULT_COPY_BUFFER_SIZE, cancellationToken).ConfigureAwait(false);
                }

                // Each screenshot is deleted only after its copy completes; a failed or cancelled
                // copy throws before this line and leaves the source in place.
                await screenshot.Delete().ConfigureAwait(false);
            }
        }

        public async Task ExportIssueReturnRecords(HttpResponseMessage httpResponse, CancellationToken cancellationToken)
        {
            // Uses the extended filename* parameter of Content-Disposition as the base name.
            var filename = httpResponse.Content.Headers.ContentDisposition.FileNameStar
                .ReplaceInvalidFileNameChars()
                .PrependMachineInformation();

            var destinationRelativeFilePath = Path.Combine(ISSUE_RETURN_RECORDS_EXPORT_DIRECTORY_PATH, filename);

            using (var fileStream = await storageDevice.OpenFileForWrite(destinationRelativeFilePath).ConfigureAwait(false))
            {
                // Cancellation is checked once, before the copy; the copy itself takes no token.
                cancellationToken.ThrowIfCancellationRequested();
                await httpResponse.Content.CopyToAsync(fileStream).ConfigureAwait(false);
            }
        }

        public Task ExportDoseRecords(HttpResponseMessage httpResponse, System.Action<DownloadOperationProgress> progressCallback, CancellationToken cancellationToken)
        {
            return ExportRecordsAsync(httpResponse, DOSE_RECORDS_EXPORT_DIRECTORY_PATH, progressCallback, cancellationToken);
        }

        public Task ExportSessionRecords(HttpResponseMessage httpResponse, System.Action<DownloadOperationProgress> progressCallback, CancellationToken cancellationToken)
        {
            return ExportRecordsAsync(httpResponse, SESSION_RECORDS_EXPORT_DIRECTORY_PATH, progressCallback, cancellationToken);
        }

        private async Task ExportRecordsAsync(HttpResponseMessage httpResponse, string directoryPath, System.Action<DownloadOperationProgress> progressCallback, CancellationToken token)
        {
            string line;
            var total = 0;
            // hasTotal is true only when the TotalRecords header exists and its first value parses
            // as an int; otherwise total stays 0.
            var hasTotal = (httpResponse.Headers.TryGetValues("TotalRecords", out var totalRecords)) &&
                           int.TryParse(totalRecords.First(), out total);

            log.Debug(m => m("Exporting {0} records from {1}...", total, httpResponse.RequestMessage?.RequestUri.AbsolutePath));

            var filename = httpResponse.Content.Headers.ContentDisposition.FileNameStar
                .ReplaceInvalidFileNameChars()
                .PrependMachineInformation();

            var destinationRelativeFilePath = Path.Combine(directoryPath, filename);

            using (var fileStream = await storageDevice.OpenFileForWrite(destinationRelativeFilePath).ConfigureAwait(false))
            {
                // Without a total the body is copied as raw bytes with no progress callbacks.
                if (hasTotal)
                {
                    // Lines are rewritten through a UTF-8 StreamWriter, so each line ends with
                    // Environment.NewLine whatever the server sent.
                    using (var streamWriter = new StreamWriter(fileStream, Encoding.UTF8))
                    using (var responseStream = await httpResponse.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    using (var streamReader = new StreamReader(responseStream))
                    {
                        var numLines = 0;
                        while (!streamReader.EndOfStream && (line = await streamReader.ReadLineAsync().ConfigureAwait(false)) != null)
                        {
                            // Checked per line, so a cancel stops the export between lines.
                            token.ThrowIfCancellationRequested();
                            await streamWriter.WriteLineAsync(line).ConfigureAwait(false);
                            // Reported before numLines is incremented, so for total 3 the
                            // callbacks see 0/3, 1/3, 2/3.
                            progressCallback?.Invoke(new DownloadOperationProgress(numLines, total));
                            numLines++;
                        }
                    }
                }
                else
                {
                    await httpResponse.Content.CopyToAsync(fileStream).ConfigureAwait(false);
                }
            }

            // total is the header value, not the number of lines written.
            log.Debug(m => m("Exported {0} records from {1}.", total, httpResponse.RequestMessage?.RequestUri));
        }

        /// <summary>
        /// Concatenates every log stream into one file, each preceded by a "===== name ====="
        /// header line and followed by two line breaks.
        /// </summary>
        public async Task ExportLogs(Dictionary<string, Stream> logFiles, string subjectFileName)
        {
            log.Debug(m => m("Exporting {0} log file(s) to {1}...", logFiles.Count, subjectFileName));
            var destinationRelativeFilePath = Path.Combine(LOGS_EXPORT_DIRECTORY_PATH, subjectFileName);

            using (var outputStream = await storageDevice.OpenFileForWrite(destinationRelativeFilePath).ConfigureAwait(false))
            {
                foreach (var entry in logFiles)
                {
                    var headerBytes = Encoding.UTF8.GetBytes("===== " + entry.Key + " =====" + System.Environment.NewLine);
                    await outputStream.WriteAsync(headerBytes, 0, headerBytes.Length).ConfigureAwait(false);

                    // Rewinds each stream so the whole log is copied even if it was read before;
                    // this needs a seekable stream.
                    entry.Value.Position = 0;
                    await entry.Value.CopyToAsync(outputStream).ConfigureAwait(false);

                    var footerBytes = Encoding.UTF8.GetBytes(System.Environment.NewLine + System.Environment.NewLine);
                    await outputStream.WriteAsync(footerBytes, 0, footerBytes.Length).ConfigureAwait(false);
                }
            }

            log.Debug(m => m("Exported {0} log file(s) to {1}.", logFiles.Count, subjectFileName));
        }
    }
}
