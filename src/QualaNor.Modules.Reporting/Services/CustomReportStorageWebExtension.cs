/*
 * Stores and serves report layouts for the DevExpress report designer and viewer, where each "URL"
 * is a JSON-serialized ReportRequest rather than a path. GetUrls lists the latest report per group
 * and keys it by a request that names only the group. GetData picks one of three loading routes
 * from the parsed request, and SetData saves only by group. A request with a master report id gets
 * a master layout whose "subreport1" points back at this class through a second request. That
 * second request comes back through GetData and is loaded by ID.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using DevExpress.XtraReports.UI;
using DevExpress.XtraReports.Web.Extensions;
using QualaNor.Core.Classes.Interfaces;
using Newtonsoft.Json;
using QualaNor.Core.Classes.Models;
using QualaNor.Modules.Reporting.Extensions;
using DevExpress.XtraReports.Web.ClientControls;
using System.IO;

namespace QualaNor.Modules.Reporting.Services
{
    public class CustomReportStorageWebExtension : ReportStorageWebExtension
    {
        /// <summary>
        /// Does all reading and writing of report definition XML; this class only translates
        /// requests into its calls.
        /// </summary>
        private readonly IReportDefinitionManager reportDefinitionManager;

        public CustomReportStorageWebExtension(IReportDefinitionManager reportDefinitionManager)
        {
            this.reportDefinitionManager = reportDefinitionManager;
        }

        /// <summary>
        /// Accepts every URL here; whether a save can go ahead is only decided in SetData, which
        /// throws when the request has no group id.
        /// </summary>
        public override bool CanSetData(string url)
        {
            return true;
        }

        public override bool IsValidUrl(string url)
        {
            return url != null && GetReportRequest(url) != null;
        }

        /// <summary>
        /// Routes are tried in priority order: master report id first, then definition ID, then
        /// group id (latest definition). A request with none of them throws.
        /// </summary>
        public override byte[] GetData(string url)
        {
            byte[] data;
            var reportRequest = GetReportRequest(url);

            if (reportRequest.MasterReportId != null)
            {
                // The title may carry HTML, so it is decoded and then stripped of tags:
                // "&lt;b&gt;Dose&lt;/b&gt;" decodes to "<b>Dose</b>" and becomes "Dose". The
                // master report's DisplayName below keeps the raw title.
                var reportTitle = Regex.Replace(HttpUtility.HtmlDecode(reportRequest.ReportTitle), "<.*?>", string.Empty);

                // The nested request sets only ID and the cleaned title. When the subreport's URL
                // is resolved it re-enters GetData and is loaded by ID rather than through the
                // master route again.
                var reportUrl = JsonConvert.SerializeObject(new ReportRequest()
                {
                    ID = reportRequest.ID,
                    ReportTitle = reportTitle
                });

                var masterReportXml = reportDefinitionManager.GetPublishedReportDefinitionXml(
                    reportRequest.MasterReportId.Value);

                var xtraReport = new XtraReport();

                xtraReport.LoadLayoutFromXml(masterReportXml, throwOnError: false);
                xtraReport.DisplayName = reportRequest.ReportTitle;

                // The master layout is expected to hold a subreport control named "subreport1"
                // inside its detail band.
                var detailBand = xtraReport.Bands.GetBandByType(typeof(DetailBand));
                var subreport = detailBand.FindControl("subreport1", true) as XRSubreport;

                subreport.ReportSourceUrl = reportUrl;

                using var memoryStream = new MemoryStream();

                // The master is re-serialized with the subreport URL filled in, so the designer
                // receives one layout with the link already set.
                xtraReport.SaveLayoutToXml(memoryStream);
                memoryStream.Position = 0;

                data = memoryStream.ToArray();
            }
            else if (reportRequest.ID != null)
            {
                data = reportDefinitionManager.GetReportDefinitionXml(reportRequest.ID.Value);
            }
            else if (reportRequest.ReportGroupId != null)
            {
                data = reportDefinitionManager.GetLatestReportDefinitionXml(reportRequest.ReportGroupId.Value);
            }
            else
            {
                throw new FaultException("Unable to load report. Unknown error");
            }

            return data;
        }

        public override Dictionary<string, string> GetUrls()
        {
            // The dictionary maps request JSON to report title. ToDictionary throws if two
            // definitions serialize to the same key.
            var reportUrls = reportDefinitionManager.GetLatestReports()
                .ToDictionary(reportDefinition =>
                    {
                        // ID is cleared and the group id set, so opening an entry loads through
                        // GetData's group route and returns the newest definition rather than a
                        // fixed one.
                        var reportRequest = new ReportRequest(reportDefinition)
                        {
                            ID = null,
                            ReportGroupId = reportDefinition.Revision.GroupId,
                        };
                        return JsonConvert.SerializeObject(reportRequest) ?? "";
                    },
                    m => m.Title);

            return reportUrls;
        }

        public override void SetData(XtraReport report, string url)
        {
            // The layout is serialized before the URL is parsed. A missing request, a missing
            // group id and a failed SaveReport all end in the same exception.
            var data = report.SaveLayoutToXml();

            var reportRequest = GetReportRequest(url);

            var isSuccess = reportRequest?.ReportGroupId is { } reportGroupId
                ? reportDefinitionManager.SaveReport(reportGroupId, data)
                : false;

            if (!isSuccess)
            {
                throw new FaultException("Unable to save report. Unknown error");
            }
        }

        /// <summary>
        /// The report is saved under the URL it came with, and that same URL is returned. The save
        /// still needs a group id in the request, or SetData throws.
        /// </summary>
        public override string SetNewData(XtraReport report, string defaultUrl)
        {
            SetData(report, defaultUrl);
            return defaultUrl;
        }

        /// <summary>
        /// Parses the JSON request format that GetUrls and GetData write. IsValidUrl treats a null
        /// result as invalid.
        /// </summary>
        internal static ReportRequest? GetReportRequest(string url)
        {
            var decodedUrl = JsonConvert.DeserializeObject<ReportRequest>(url);
            return decodedUrl;
        }
    }
}
