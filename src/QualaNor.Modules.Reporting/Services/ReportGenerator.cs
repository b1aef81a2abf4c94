using DevExpress.XtraReports.UI;
using DevExpress.DataAccess.Web;
using System.Threading.Tasks;
using System.Threading;
using QualaNor.Modules.Reporting.BackgroundServices;
using System;
using System.Collections.Specialized;
using System.Linq;
using DevExpress.XtraReports.Parameters;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using DevExpress.XtraReports.Web.Extensions;
using QualaNor.Modules.Reporting.Extensions;
using QualaNor.Core.Classes.Interfaces;
using Newtonsoft.Json;
using QualaNor.Core.Classes.Models;
using QualaNor.Core.Classes.Extensions;
using System.Web;
using System.Text;
using System.ComponentModel;
using Parameter = DevExpress.XtraReports.Parameters.Parameter;

namespace QualaNor.Modules.Reporting.Services
{
    /// <summary>
    /// Loads a stored report layout, fills in its parameters and subreports, and renders it to HTML
    /// and text while counting printed rows.
    /// </summary>
    public class ReportGenerator
    {
        /// <summary>
        /// Registration is process-wide, so it is done once for all instances.
        /// </summary>
        private static bool isExtensionRegistered;
        private static readonly object registerExtensionLock = new object();
        
        private readonly IReportDefinitionManager reportDefinitionManager;
        private readonly ReportStorageWebExtension reportStorage;
        private readonly IEFContextProviderFactory contextProviderFactory;

        public ReportGenerator(IReportDefinitionManager reportDefinitionManager, 
            ReportStorageWebExtension reportStorage,
            IEFContextProviderFactory contextProviderFactory)
        {
            this.reportDefinitionManager = reportDefinitionManager;
            this.reportStorage = reportStorage;
            this.contextProviderFactory = contextProviderFactory;

            // The storage must be registered globally before layouts and subreport URLs can be
            // resolved through it.
            EnsureReportStorageExtensionRegistered(reportStorage);
        }

        public async Task<ReportResult> GenerateReport(
            Guid reportDefinitionId,
            string? filter,
            IDictionary<string, object> reportMasterParameters,
            CancellationToken cancellationToken)
        {
            // Retrieve the report definition
            var reportDefinition = reportDefinitionManager.GetReportDefinition(reportDefinitionId);

            // Parse any filter params
            var filterParams = string.IsNullOrEmpty(filter)
                ? new NameValueCollection()
                : HttpUtility.ParseQueryString(filter);

            // A null dictionary becomes empty so parameter lookups below need no null checks.
            reportMasterParameters = reportMasterParameters ?? new Dictionary<string, object>();

            using var report = new XtraReport();

            // Load the report layout
            var reportRequest = new ReportRequest(reportDefinition);

            // The serialized request is the key the storage uses to find the layout.
            var reportUrl = JsonConvert.SerializeObject(reportRequest);

            var xmlData = reportStorage.GetData(reportUrl);
            report.LoadLayoutFromXml(xmlData, true);
            report.DisplayName = reportRequest.ReportTitle;

            // Setup relevant parameters
            UpdateReportParameters(report, filterParams, reportRequest, reportMasterParameters);

            // Bind data sources
            report.BindDataSources(contextProviderFactory);

            var rowCount = 0;
            // Both the main report and every subreport add to this one counter, so RowCount is the
            // total across all of them.
            AttachRowCounter(report, () => rowCount++);

            // Bind any subreports
            foreach (var subreport in report.AllControls<XRSubreport>())
            {
                // Load the subreport in the same way as the parent report
                var subXmlData = reportStorage.GetData(subreport.ReportSourceUrl)!;
                var encodedXml = Encoding.UTF8.GetString(subXmlData);

                // Each subreport is loaded and bound here, because the storage URL is cleared and
                // the loaded report is used instead.
                var subreportObj = new XtraReport();
                subreportObj.LoadLayoutFromXml(subXmlData, true);
                subreportObj.BindDataSources(contextProviderFactory);

                subreport.ReportSourceUrl = null;
                subreport.ReportSource = subreportObj;
                // Parameters are applied at print time, since the subreport instance only receives
                // its values when it is about to print.
                subreport.BeforePrint += (s, e) => UpdateReportParameters((s as XRSubreport).ReportSource, filterParams, reportRequest, reportMasterParameters);
                AttachRowCounter(subreportObj, () => rowCount++);
            }

            // The report is rendered twice, once to HTML and once to text; both passes fire
            // BeforePrint, so the row count is taken after the first pass only.
            var htmlContent = await report.ToHtmlAsync(cancellationToken).ConfigureAwait(false);
            var printedRowCount = rowCount;
            var textContent = await report.ToTextAsync(cancellationToken).ConfigureAwait(false);

            return new ReportResult { HtmlContent = htmlContent, TextContent = textContent, RowCount = printedRowCount };
        }

        /// <summary>
        /// Counts rows only in detail bands that are bound to data: a DataMember is set, or the
        /// data source is an ObjectDataSource.
        /// </summary>
        private static void AttachRowCounter(XtraReport report, Action onRowPrinted)
        {
            foreach (var detailBand in report.AllControls<DetailBand>())
            {
                var reportBase = detailBand.Report;
                if (string.IsNullOrEmpty(reportBase?.DataMember))
                {
                    // Some reports purposefully don't define DataMember, e.g. AdditionalInformation within UsageNotAttributedReport.
                    if (reportBase?.DataSource is not ObjectDataSource)
                    {
                        // We're looking for the detail bands that contain the rows we're going to report on.
                        continue;
                    }
                }

                detailBand.BeforePrint += (s, e) => onRowPrinted();
            }
        }

        /// <summary>
        /// Fills parameters in order of priority: fixed title and document number, then master
        /// parameters, then filter values; the first match wins.
        /// </summary>
        public static void UpdateReportParameters(XtraReport report, NameValueCollection urlParams, ReportRequest reportRequest, IDictionary<string, object> reportMasterParameters)
        {
            foreach (Parameter parameter in report.Parameters)
            {
                if (parameter.Name == "ReportTitle")
                {
                    parameter.Value = reportRequest.ReportTitle;
                    continue;
                }

                if (parameter.Name == "DocumentNumber")
                {
                    parameter.Value = reportRequest.DocumentNumber;
                    continue;
                }

                if (reportMasterParameters.ContainsKey(parameter.Name))
                {
                    parameter.Value = reportMasterParameters[parameter.Name];
                    continue;
                }

                // There are some reports with multi value parameters, this shouldn't currently be included in subreports.
                // If there was a need to use subreports with multi value parameters then the subreport parameter setup needs
                // to be changes so that multi value parameters are directly being set instead of being passed by the filter string
                // i.e. a name value collection.
                if (parameter.MultiValue)
                {
                    // Multi-value filters come as one comma-separated value, for example "a,b"
                    // becomes two values; surrounding quotes are removed first.
                    var urlParam = urlParams[parameter.Name];
                    if (urlParam != null)
                    {
                        var values = urlParam.Trim('"').Split(',');
                        // Split always returns at least one element, so an empty value sets a
                        // single empty string.
                        if (values.Any())
                        {
                            parameter.Value = values;
                        }
                    }

                    continue;
                }

                // Empty or missing filter values leave the layout's default value unchanged.
                var value = urlParams[parameter.Name]?.Trim('"');
                if (!string.IsNullOrEmpty(value))
                {
                    parameter.Value = value;
                }
            }
        }

        /// <summary>
        /// Double-checked lock: the first check skips the lock once registration is done, the
        /// second stops a race between threads from registering twice.
        /// </summary>
        private static void EnsureReportStorageExtensionRegistered(ReportStorageWebExtension reportStorage)
        {
            if (isExtensionRegistered)
            {
                return;
            }

            lock (registerExtensionLock)
            {
                if (isExtensionRegistered)
                {
                    return;
                }

                ReportStorageWebExtension.RegisterExtensionGlobal(reportStorage);
                isExtensionRegistered = true;
            }
        }
    }
}
