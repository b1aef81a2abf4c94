using DevExpress.XtraReports;
using DevExpress.XtraReports.Web.ReportDesigner;
using DevExpress.XtraReports.Web.WebDocumentViewer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbQuerying;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Reporting.Services;
using Sylenix.Mvc.Builders;

namespace QualaNor.Modules.Reporting.Controllers
{
    /// <summary>
    /// Provides the client-side model for the report designer.
    /// </summary>
    [Authorize]
    public class ReportDesignerController : Controller
    {
        protected readonly IReportDataSourceProvider dataSourceProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReportDesignerController"/> class.
        /// </summary>
        /// <param name="dataSourceProvider">The data source provider.</param>
        public ReportDesignerController(IReportDataSourceProvider dataSourceProvider)
        {
            this.dataSourceProvider = dataSourceProvider;
        }

        /// <summary>
        /// Posted from the designer page. The returned JSON is the full client-side model, so the
        /// content type must stay "application/json" for the browser script to parse it.
        /// </summary>
        [HttpPost]
        public ActionResult GetReportDesignerModel([FromForm] string reportUrl, [FromServices] IReportDesignerClientSideModelGenerator reportDesignerClientSideModelGenerator)
        {
            // The three string arguments are the client-side route prefixes for the designer, its
            // preview viewer and the query builder. They must match the routes the DevExpress
            // endpoints are mapped under, or the designer cannot reach its services.
            string model = reportDesignerClientSideModelGenerator.GetJsonModelScript(
                reportUrl,
                dataSourceProvider.GetAvailableDataSources(),
                "DXXRD",
                "DXXRDV",
                "DXXQB");

            return Content(model, "application/json");
        }

        /// <summary>
        /// Requests of the report designer's client; no report engine runs on this server.
        /// </summary>
        public ActionResult Invoke() => StatusCode(StatusCodes.Status501NotImplemented, "No report engine is available on this server.");
    }
}
