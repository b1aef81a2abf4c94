/*
 * Streams CSV exports from the server into local files. Each public method picks a server path and
 * an exporter callback. DownloadCsvAsync turns the filter into a query string, issues a GET and
 * hands the still-open response to that exporter. The exporter reads the body while the response
 * is alive, and the response is disposed once the exporter's task completes.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Sylenix;
using Newtonsoft.Json;
using BraviTra.Core.Resources;
using BraviTra.Core.Services;
using BraviTra.Core.ViewModels.Server.Filters;

namespace BraviTra.Core.Net
{
    public class CsvDownloader
    {
        private readonly QualaNorClient qualaNorClient;
        private readonly FileExporter fileExporter;

        public CsvDownloader(
            QualaNorClient qualaNorClient,
            FileExporter fileExporter
        )
        {
            this.qualaNorClient = qualaNorClient;
            this.fileExporter = fileExporter;
        }

        /// <summary>
        /// Unlike the other two downloads, this export takes no progress callback.
        /// </summary>
        public Task DownloadIssueReturnCsv(IssueReturnIndexFilter requestModel, CancellationToken cancellationToken)
        {
            var relativeUri = "IssueReturnRecords/DownloadIssueReturnCsv";
            return DownloadCsvAsync(relativeUri, requestModel, httpResponse => fileExporter.ExportIssueReturnRecords(httpResponse, cancellationToken), cancellationToken);
        }

        public Task DownloadDoseCsv(IssueReturnIndexFilter requestModel, Action<DownloadOperationProgress> progressCallback, CancellationToken cancellationToken)
        {
            var relativeUri = "IssueReturnRecords/DownloadDoseCsv";
            return DownloadCsvAsync(relativeUri, requestModel, httpResponse => fileExporter.ExportDoseRecords(httpResponse, progressCallback, cancellationToken), cancellationToken);
        }

        public Task DownloadSessionCsv(TelemetrySessionIndexFilter requestModel, Action<DownloadOperationProgress> progressCallback, CancellationToken cancellationToken)
        {
            var relativeUri = "TelemetrySessions/DownloadTelemetrySessionsCsv";
            return DownloadCsvAsync(relativeUri, requestModel, httpResponse => fileExporter.ExportSessionRecords(httpResponse, progressCallback, cancellationToken), cancellationToken);
        }

        /// <summary>
        /// The filter is serialized to name/value pairs and appended as a query string. For
        /// example, pairs Name="a b" and Take="10" give ?Name=a%20b&amp;Take=10; only the values
        /// are escaped, and the keys go in as they are.
        /// </summary>
        private async Task DownloadCsvAsync<TRequest>(string relativeUri, TRequest requestModel, Func<HttpResponseMessage, Task> exportFunc, CancellationToken cancellationToken)
        {
            // Standard relative resolution applies: a server base path of /api without a trailing
            // slash loses the api segment, while /api/ keeps it.
            var requestUri = new Uri(qualaNorClient.ServerUri, relativeUri);
            var jsonNameValueCollection = JsonUrlEncodedContent.ToNameValueCollection(requestModel, JsonUrlEncodedContent.DefaultSerializerSettings);
            var nameValueString = string.Join("&", jsonNameValueCollection.Select(m => m.Key + "=" + Uri.EscapeDataString(m.Value)));
            var request = $"{requestUri}?{nameValueString}";

            // ResponseHeadersRead returns once the headers arrive, so the exporter streams large
            // CSV bodies instead of waiting for them to be buffered first.
            using (var httpResponse = await qualaNorClient.HttpClient.GetAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false))
            {
                if (!httpResponse.IsSuccessStatusCode)
                {
                    // The error body is read in full so that the server's message ends up in the
                    // exception text, next to the URI and the numeric and display status.
                    var content = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                    throw new HttpException(string.Format(LocalizedText.QualaNorClient_Exception_PostContentErrorOccurred_Format, requestUri, (int) httpResponse.StatusCode, httpResponse.StatusCode.ToDisplayString(), content), httpResponse);
                }

                await exportFunc(httpResponse).ConfigureAwait(false);
            }
        }
    }
}
