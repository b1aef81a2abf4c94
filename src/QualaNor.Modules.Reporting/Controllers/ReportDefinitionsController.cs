/*
 * Serves report definitions to the client. It covers paged lists of latest and published
 * revisions, select options, metadata edits, publishing, duplication, layout XML upload and
 * download, and the designer's client model. Revision lookups go through the injected manager,
 * including GetRequiredReport, which most id-taking actions use. Save and Publish edit rows
 * through the database context and fail for any ID it does not store. A missing revision becomes
 * an exception, which the response builder wraps for the builder-based actions. The report
 * engine's own endpoints answer 501.
 */
using System.Text;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using DevExpress.XtraReports.Web.ReportDesigner;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.Classes.Interfaces;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Reporting.Models;
using QualaNor.Modules.Reporting.Models.Filters;
using QualaNor.Modules.Reporting.Resources;
using QualaNor.Modules.Reporting.Services;
using QualaNor.Modules.Responses;

namespace QualaNor.Modules.Reporting.Controllers;

/// <summary>
/// Report definitions: lists of the latest and published revisions (built-in reports included),
/// their metadata, publishing, copying, and the layout XML up- and download. Actions taking an id
/// take a revision's ID; the layout is saved against that revision's group.
/// </summary>
public class ReportDefinitionsController : Select2OptionsApiController<ReportDefinition, ReportDefinitionIndexFilter>
{
    /// <summary>
    /// Supplies the revision lists, single lookups, layout XML and layout saving; db is used only
    /// by Save, Publish and Duplicate.
    /// </summary>
    private readonly IReportDefinitionManager reportDefinitionManager;
    private readonly IReportDataSourceProvider dataSourceProvider;
    /// <summary>
    /// Known view paths, matched against each list row's ViewPath.
    /// </summary>
    private readonly IEnumerable<ReportViewPath> reportViewPaths;

    public ReportDefinitionsController(CoreDbContext dbContext,
        IReportDefinitionManager reportDefinitionManager,
        IReportDataSourceProvider dataSourceProvider,
        IEnumerable<ReportViewPath> reportViewPaths)
        : base(dbContext)
    {
        this.reportDefinitionManager = reportDefinitionManager;
        this.dataSourceProvider = dataSourceProvider;
        this.reportViewPaths = reportViewPaths;
    }

    /// <summary>
    /// The latest revision of every report the user may access, so options include the built-in
    /// master reports.
    /// </summary>
    protected override IQueryable<ReportDefinition> DbSet => reportDefinitionManager.GetLatestReports().AsQueryable();

    /// <summary>
    /// Options carry the revision ID, which the id-taking actions below expect.
    /// </summary>
    protected override Select2Option GetOption(ReportDefinition item) => new()
    {
        id = item.ID,
        text = item.Title
    };

    /// <summary>
    /// Both list actions share GetFilteredReports and differ only in which revisions the manager
    /// supplies.
    /// </summary>
    [HttpPost]
    public Task<ApiResponse<PagingResponse<ReportDefinitionIndexRowViewModel>>> GetFilteredLatestReports(PagingRequest<ReportDefinition, ReportDefinitionIndexFilter> request, CancellationToken cancellationToken)
        => GetFilteredReports(reportDefinitionManager.GetLatestReports(), request, cancellationToken);

    [HttpPost]
    public Task<ApiResponse<PagingResponse<ReportDefinitionIndexRowViewModel>>> GetFilteredPublishedReports(PagingRequest<ReportDefinition, ReportDefinitionIndexFilter> request, CancellationToken cancellationToken)
        => GetFilteredReports(reportDefinitionManager.GetPublishedReports(), request, cancellationToken);

    /// <summary>
    /// The published reports offered on the page at the given view path.
    /// </summary>
    [HttpPost]
    public ApiResponse GetReporting(string viewPath)
    {
        // ToArray enumerates inside the builder, so the response carries a finished list rather
        // than a deferred sequence.
        return ApiResponseBuilder.Create(() => reportDefinitionManager.GetPublishedReportsForPath(viewPath).ToArray());
    }

    /// <summary>
    /// The latest revision of the report's group, the one the designer edits.
    /// </summary>
    [HttpPost]
    public ApiResponse GetCurrentReport(Guid id)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // The id may name any revision; only its group is used. Passing an older revision's ID
            // still returns the group's latest one.
            var report = GetRequiredReport(id);
            return reportDefinitionManager.GetLatestReports().First(m => m.Revision.GroupId == report.Revision.GroupId);
        });
    }

    [HttpPost]
    public ApiResponse Save(ReportDefinition viewModel)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // A new report starts its own revision group as a draft.
            if (viewModel.ID == Guid.Empty)
            {
                viewModel.ID = Guid.NewGuid();
                viewModel.Revision = new EntityRevision(viewModel.ID);
                viewModel.State = ReportDefinitionState.Draft;
                // Forced to false, so a posted value cannot make a new report the default.
                viewModel.IsDefault = false;
                db.ReportDefinitions.Add(viewModel);
            }
            else
            {
                // Built-in reports are not stored, so First throws for them: they are not edited here.
                var model = db.ReportDefinitions.First(m => m.ID == viewModel.ID);
                // Only metadata is copied. State, revision, Xml and IsDefault keep their stored
                // values, so publishing and layout changes go through their own actions.
                model.Title = viewModel.Title;
                model.GroupName = viewModel.GroupName;
                model.DocumentNumber = viewModel.DocumentNumber;
                model.ViewPath = viewModel.ViewPath;
                model.MasterReportId = viewModel.MasterReportId;
                model.Type = viewModel.Type;
            }
            db.SaveChanges();
        });
    }

    [HttpPost]
    public ApiResponse Publish(Guid id)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // First throws for an ID that db does not store, and nothing is saved.
            var model = db.ReportDefinitions.First(m => m.ID == id);
            model.State = ReportDefinitionState.Live;
            db.SaveChanges();
        });
    }

    /// <summary>
    /// Copies a report, its layout included, into a new draft under a title no other report has.
    /// </summary>
    [HttpPost]
    public ApiResponse Duplicate(DuplicateReportDefinitionRequest request)
    {
        return ApiResponseBuilder.Create(() =>
        {
            // Trimming before the case-insensitive check makes " SALES " collide with an existing
            // "Sales", so that request throws.
            var title = request.NewReportDefinitionTitle?.Trim();
            if (string.IsNullOrEmpty(title) || reportDefinitionManager.GetLatestReports().Any(m => string.Equals(m.Title, title, StringComparison.OrdinalIgnoreCase)))
            {
                throw new InvalidOperationException(LocalizedText.ReportDefinitionsController_Duplicate_UniqueTitleRequired_ExceptionMessage);
            }

            var source = GetRequiredReport(request.ReportDefinitionId);
            // The layout is read by the source revision's ID and decoded as UTF-8 into the copy's
            // Xml.
            var xml = reportDefinitionManager.GetReportDefinitionXml(source.ID);
            var id = Guid.NewGuid();

            // The copy gets its own ID and revision group and starts as a draft. It keeps the
            // source's metadata, and IsDefault is left at its default.
            var copy = new ReportDefinition
            {
                ID = id,
                Revision = new EntityRevision(id),
                Title = title,
                GroupName = source.GroupName,
                DocumentNumber = source.DocumentNumber,
                ViewPath = source.ViewPath,
                MasterReportId = source.MasterReportId,
                Type = source.Type,
                State = ReportDefinitionState.Draft,
                Xml = Encoding.UTF8.GetString(xml)
            };

            db.ReportDefinitions.Add(copy);
            db.SaveChanges();
            // The new ID is the response value.
            return copy.ID;
        });
    }

    /// <summary>
    /// Saves one uploaded layout file against the report's group (a new draft when the latest is live).
    /// </summary>
    [HttpPost]
    public ApiResponse UploadXml(IFormCollection formData, Guid id)
    {
        return ApiResponseBuilder.Create(() =>
        {
            var files = formData?.Files;
            // A null form is treated like an upload with no files.
            if (files == null || files.Count == 0)
            {
                throw new InvalidOperationException(LocalizedText.ReportDefinition_Upload_NoFile);
            }
            if (files.Count > 1)
            {
                throw new InvalidOperationException(LocalizedText.ReportDefinition_Upload_TooManyFiles);
            }

            using var stream = new MemoryStream();
            files[0].CopyTo(stream);

            // The report is looked up only after the file checks, so an empty upload fails with
            // the upload message even for an unknown ID.
            var report = GetRequiredReport(id);
            // The layout is saved against the group, not the given revision, and the manager's
            // return value becomes the response.
            return reportDefinitionManager.SaveReport(report.Revision.GroupId, stream.ToArray());
        });
    }

    [HttpGet]
    public IActionResult DownloadXml(Guid id)
    {
        // This action is not wrapped in the response builder, so a missing report throws out of
        // the action itself.
        var report = GetRequiredReport(id);
        var xml = reportDefinitionManager.GetReportDefinitionXml(id);
        return File(xml, "application/xml", report.GetFileName());
    }

    [HttpPost]
    public ActionResult GetReportDesignerModel([FromForm] string reportUrl, [FromServices] IReportDesignerClientSideModelGenerator reportDesignerClientSideModelGenerator)
    {
        // The data sources offered in the designer come from the provider, and the three strings
        // are passed to the generator unchanged.
        string model = reportDesignerClientSideModelGenerator.GetJsonModelScript(
            reportUrl,
            dataSourceProvider.GetAvailableDataSources(),
            "DXXRD",
            "DXXRDV",
            "DXXQB");

        return Content(model, "application/json");
    }

    /// <summary>
    /// Requests of the report engine's client; no report engine runs on this server.
    /// </summary>
    public IActionResult Invoke() => StatusCode(StatusCodes.Status501NotImplemented, "No report engine is available on this server.");

    public IActionResult GetLocalization() => StatusCode(StatusCodes.Status501NotImplemented, "No report engine is available on this server.");

    /// <summary>
    /// Lookup goes through the manager rather than db, so it sees whatever revisions the manager
    /// exposes; a null result becomes an exception carrying the ID.
    /// </summary>
    private ReportDefinition GetRequiredReport(Guid id)
        => reportDefinitionManager.GetReportDefinition(id)
           ?? throw new InvalidOperationException($"Unable to find a report definition with ID '{id}'.");

    private Task<ApiResponse<PagingResponse<ReportDefinitionIndexRowViewModel>>> GetFilteredReports(IEnumerable<ReportDefinition> reports,
        PagingRequest<ReportDefinition, ReportDefinitionIndexFilter> request, CancellationToken cancellationToken)
    {
        // For each row, the view path is the first known path whose descriptor's relative path
        // equals the report's ViewPath. Paths without a descriptor never match, and the row gets
        // null when none does.
        return ApiResponseBuilder.Create(async () => await reports.AsQueryable()
            .Page(request)
            .Select(m => new ReportDefinitionIndexRowViewModel
            {
                ReportDefinition = m,
                ReportViewPath = reportViewPaths.FirstOrDefault(v => v.ViewDescriptor != null && v.ViewDescriptor.RelativePath == m.ViewPath)
            })
            .Execute(cancellationToken)
            .ConfigureAwait(false));
    }
}
