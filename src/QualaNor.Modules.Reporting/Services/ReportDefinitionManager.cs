/*
 * Serves and stores report layouts as XML bytes by merging a fixed set of built-in report
 * definitions with the rows of the ReportDefinitions table. Readers resolve a report group id to
 * one definition through GetLatestReports or GetPublishedReports. GetReportDefinitionXml then
 * turns that definition into bytes: built-ins and rows without text are read from files under the
 * static file provider, and stored rows from their Xml text. SaveReport finds the latest revision
 * of a group and, depending on whether it is built-in, live or a draft, either adds a new draft
 * revision or overwrites the draft in place. Every database access opens its own scope from the
 * injected factory with the held auth context, and every result is fully built before that scope
 * is disposed.
 */
using DevExpress.XtraReports.Web.ClientControls;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Options;
using QualaNor.Authentication;
using QualaNor.Core.Classes.Extensions;
using QualaNor.Core.Classes.Interfaces;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Core.Extensions;
using QualaNor.Modules.Reporting.Extensions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace QualaNor.Modules.Reporting.Services
{
    /// <summary>
    /// Holds no per-call state beyond the three injected services; each method that touches the
    /// database builds its own scope, so no DbContext is shared between calls. Lookups by id match
    /// a report's Revision.GroupId, not its row ID. The group id is carried over unchanged when
    /// SaveReport creates a stored copy with a fresh row ID, so callers keep using the same id
    /// before and after a save.
    /// </summary>
    public class ReportDefinitionManager : IReportDefinitionManager
    {
        /// <summary>
        /// Fallback definition used when a stored row has no XML text. LoadReportFromFile derives
        /// the file name from it through GetFileName and uses its Title in the error message. It is
        /// one static instance, unlike DEFAULT_REPORTS, and nothing here attaches it to a context
        /// or modifies it.
        /// </summary>
        private static readonly ReportDefinition BLANK_REPORT =
            new ReportDefinition
            {
                ID = Guid.Empty,
                Type = ReportDefinitionType.Grid,
                Title = "Blank Report",
                IsDefault = true
            };

        /// <summary>
        /// Source of a fresh scope per operation. CoreDbContext and IReportAuthorizationHandler are
        /// resolved from that scope, so they live only for the one call that created it.
        /// </summary>
        private readonly IServiceScopeFactory serviceScopeFactory;

        /// <summary>
        /// Taken from the static file options in the constructor. LoadReportFromFile resolves every
        /// report file path against this provider's root.
        /// </summary>
        private readonly IFileProvider fileProvider;
        /// <summary>
        /// Relative folder inside the file provider that holds the layout files; LoadReportFromFile
        /// appends the file name, so a file name F becomes Reporting/Reports/F.
        /// </summary>
        const string LOCAL_REPORT_PATH = "Reporting/Reports/";

        /// <summary>
        /// Handed to CreateAuthScope on every scope this class opens, so the database context and
        /// the authorization handler are resolved under this auth context.
        /// </summary>
        private readonly IAuthContext authContext;

        /// <summary>
        /// Built-in reports merged with the stored rows on every listing. Each read builds new
        /// entries, so a save that turns one into a stored copy leaves the built-in report as it
        /// is. Each Revision group id equals the report's ID, so callers look these up by ID.
        /// MasterReportId always points at one of the first two entries, the portrait master
        /// (ed59989d-…) or the landscape master (1d842c8a-…).
        /// </summary>
        internal IReadOnlyCollection<ReportDefinition> DEFAULT_REPORTS =>
              new[]
              {
                  new ReportDefinition
                  {
                      // Every built-in entry has IsDefault true and State Live. All of them
                      // therefore pass the Live filter of GetPublishedReports, and their XML
                      // always comes from a file, never from the Xml column. Guid parsing ignores
                      // case, so the upper-case strings below compare equal to the same id written
                      // in lower case. An entry without GroupName leaves that property null.
                      ID                      = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599"),
                      Revision                = new EntityRevision(new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")),
                      Type                    = ReportDefinitionType.MasterReport,
                      Title                   = "Master Report",
                      ViewPath                = "",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b"),
                      Revision                = new EntityRevision(new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b")),
                      Type                    = ReportDefinitionType.MasterReport,
                      Title                   = "Master Report (Landscape)",
                      ViewPath                = "",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("bb6bdf1a-8ac7-4b31-a23c-3269b9e612f4"),
                      Revision                = new EntityRevision(new Guid("bb6bdf1a-8ac7-4b31-a23c-3269b9e612f4")),
                      Type                    = ReportDefinitionType.Grid,
                      GroupName               = "Dose Detail",
                      Title                   = "Dose by Person Detail",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("93e79b61-8063-4ee2-9626-eb85fc50ffd6"),
                      Revision                = new EntityRevision(new Guid("93e79b61-8063-4ee2-9626-eb85fc50ffd6")),
                      Type                    = ReportDefinitionType.Grid,
                      GroupName               = "Dose Summary",
                      Title                   = "Dose by Person Summary",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("4C0313CD-0FC0-4A64-8196-EB678C707A9C"),
                      Revision                = new EntityRevision(new Guid("4C0313CD-0FC0-4A64-8196-EB678C707A9C")),
                      Type                    = ReportDefinitionType.Grid,
                      GroupName               = "Dose Detail",
                      Title                   = "Dose by Month Detail",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("B55F1226-813C-429A-A975-E6F92B667F96"),
                      Revision                = new EntityRevision(new Guid("B55F1226-813C-429A-A975-E6F92B667F96")),
                      Type                    = ReportDefinitionType.Grid,
                      GroupName               = "Dose Summary",
                      Title                   = "Dose by Month Summary",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("50E6A8CB-D0A4-4472-B380-8B5740F2E10D"),
                      Revision                = new EntityRevision(new Guid("50E6A8CB-D0A4-4472-B380-8B5740F2E10D")),
                      Type                    = ReportDefinitionType.Grid,
                      GroupName               = "Dose Summary",
                      Title                   = "Dose by Task Summary",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("E0D460AB-57F9-493D-8CB3-8B6D728D2797"),
                      Revision                = new EntityRevision(new Guid("E0D460AB-57F9-493D-8CB3-8B6D728D2797")),
                      Type                    = ReportDefinitionType.Grid,
                      GroupName               = "Dose Detail",
                      Title                   = "Dose by Task Detail",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("7d2180e1-2bab-49a2-8898-1b76ad87c0b4"),
                      Revision                = new EntityRevision(new Guid("7d2180e1-2bab-49a2-8898-1b76ad87c0b4")),
                      Type                    = ReportDefinitionType.Grid,
                      GroupName               = "Dose Summary",
                      Title                   = "Dose by Department Summary",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("a70c823c-fefd-4e9f-a482-cefdb68ba1a8"),
                      Revision                = new EntityRevision(new Guid("a70c823c-fefd-4e9f-a482-cefdb68ba1a8")),
                      Type                    = ReportDefinitionType.Grid,
                      GroupName               = "Dose Detail",
                      Title                   = "Dose by Department Detail",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("e0801e98-f970-4577-8a6a-3f9f384b95cf"),
                      Revision                = new EntityRevision(new Guid("e0801e98-f970-4577-8a6a-3f9f384b95cf")),
                      Type                    = ReportDefinitionType.Grid,
                      GroupName               = "Dose Summary",
                      Title                   = "Dose by Zone Summary",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("07e1c252-6aaa-4e90-b2e5-a2e040c4a55a"),
                      Revision                = new EntityRevision(new Guid("07e1c252-6aaa-4e90-b2e5-a2e040c4a55a")),
                      Type                    = ReportDefinitionType.Grid,
                      GroupName               = "Dose Detail",
                      Title                   = "Dose by Zone Detail",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("3AFE8D01-2459-4CBA-B00F-DD38CB316776"),
                      Revision                = new EntityRevision(new Guid("3AFE8D01-2459-4CBA-B00F-DD38CB316776")),
                      Type                    = ReportDefinitionType.Grid,
                      GroupName               = "Dose Summary",
                      Title                   = "Annual Dose Summary",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("7c1c1697-9f8b-4f81-9e6a-eb38d1b4791d"),
                      Revision                = new EntityRevision(new Guid("7c1c1697-9f8b-4f81-9e6a-eb38d1b4791d")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Issued not Returned",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("cebda1ed-6601-49c0-929e-b204ffa679bb"),
                      Revision                = new EntityRevision(new Guid("cebda1ed-6601-49c0-929e-b204ffa679bb")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Issue History by Asset",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("c0088f31-881d-419b-ae7e-9d9d3e8c8819"),
                      Revision                = new EntityRevision(new Guid("c0088f31-881d-419b-ae7e-9d9d3e8c8819")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Issue History by Person",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("48a6072c-7284-4415-90c5-369c8e8e0418"),
                      Revision                = new EntityRevision(new Guid("48a6072c-7284-4415-90c5-369c8e8e0418")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Returned not Issued",
                      ViewPath                = "/IssueReturn/Views/Home/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("f7b0c244-92ac-4580-b68f-369d820d751b"),
                      Revision                = new EntityRevision(new Guid("f7b0c244-92ac-4580-b68f-369d820d751b")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Department Listing",
                      ViewPath                = "/Views/Department/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("d9226e10-56d8-4cb9-8511-2e0e87877b85"),
                      Revision                = new EntityRevision(new Guid("d9226e10-56d8-4cb9-8511-2e0e87877b85")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Sensor Inventory",
                      ViewPath                = "/Views/Sensor/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("285bc236-3182-488a-817f-6e3c24c56f24"),
                      Revision                = new EntityRevision(new Guid("285bc236-3182-488a-817f-6e3c24c56f24")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Source Inventory",
                      ViewPath                = "/Views/RadioactiveSource/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("10197162-a62a-458a-94b4-9dea7d9df332"),
                      Revision                = new EntityRevision(new Guid("10197162-a62a-458a-94b4-9dea7d9df332")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Calibration Due",
                      ViewPath                = "/Views/Asset/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("37cf06ef-d9dc-421e-8c1f-2237aab6597c"),
                      Revision                = new EntityRevision(new Guid("37cf06ef-d9dc-421e-8c1f-2237aab6597c")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Source Calibration Due",
                      ViewPath                = "/Views/RadioactiveSource/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("a583d7b4-011f-4902-b413-6b6c4e7bbac9"),
                      Revision                = new EntityRevision(new Guid("a583d7b4-011f-4902-b413-6b6c4e7bbac9")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Service Due",
                      ViewPath                = "/Views/Asset/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("09e78152-b5c1-4501-9861-d7ff82cf883f"),
                      Revision                = new EntityRevision(new Guid("09e78152-b5c1-4501-9861-d7ff82cf883f")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Sensor Calibration Due",
                      ViewPath                = "/Views/Sensor/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("b925597a-79e1-4677-8fe3-fbf75913a557"),
                      Revision                = new EntityRevision(new Guid("b925597a-79e1-4677-8fe3-fbf75913a557")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Task Listing",
                      ViewPath                = "/Views/Activity/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("1d842c8a-36cb-4df7-a6e0-421ac3398b3b")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("a9e20a58-9d60-41ce-b0db-0d0ed2eb3729"),
                      Revision                = new EntityRevision(new Guid("a9e20a58-9d60-41ce-b0db-0d0ed2eb3729")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Assets by Location",
                      ViewPath                = "/Views/Asset/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("5dd36e16-78d3-455e-8200-61095d62f579"),
                      Revision                = new EntityRevision(new Guid("5dd36e16-78d3-455e-8200-61095d62f579")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Assets by State Detail",
                      ViewPath                = "/Views/Asset/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("8baa1d35-29da-4c58-a116-ca1db583599f"),
                      Revision                = new EntityRevision(new Guid("8baa1d35-29da-4c58-a116-ca1db583599f")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Assets by State Summary",
                      ViewPath                = "/Views/Asset/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("33fe3096-828b-42bd-b9e6-e937845e8fc8"),
                      Revision                = new EntityRevision(new Guid("33fe3096-828b-42bd-b9e6-e937845e8fc8")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Calibration History",
                      ViewPath                = "/RoutineTesting/Views/CalibrationResult/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("9a531b32-e92e-4d8e-855e-da9eafac7547"),
                      Revision                = new EntityRevision(new Guid("9a531b32-e92e-4d8e-855e-da9eafac7547")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Service History",
                      ViewPath                = "/RoutineTesting/Views/ServiceResult/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("dbc96a34-ebbb-4386-9073-cc7a5e114853"),
                      Revision                = new EntityRevision(new Guid("dbc96a34-ebbb-4386-9073-cc7a5e114853")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Maintenance History",
                      ViewPath                = "/RoutineTesting/Views/MaintenanceResult/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("ba598f44-2c5a-438c-b80b-f0f197b5fcb6"),
                      Revision                = new EntityRevision(new Guid("ba598f44-2c5a-438c-b80b-f0f197b5fcb6")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Sync Entry Failure",
                      ViewPath                = "/SyncQueueing/Views/SyncEntryFailure/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
                  new ReportDefinition
                  {
                      ID                      = new Guid("fa1c9cb5-e45e-4748-8e31-f5a263978c3a"),
                      Revision                = new EntityRevision(new Guid("fa1c9cb5-e45e-4748-8e31-f5a263978c3a")),
                      Type                    = ReportDefinitionType.Grid,
                      Title                   = "Disconnected Sync Clients (24+ Hours)",
                      ViewPath                = "/Sync/Views/SyncClient/Index.cshtml",
                      IsDefault               = true,
                      State                   = ReportDefinitionState.Live,
                      MasterReportId          = new Guid("ed59989d-c397-4e5f-86a7-3f1b71f23599")
                  },
              };

        /// <summary>
        /// Stores its dependencies as given; no database or file access happens until a method is
        /// called.
        /// </summary>
        public ReportDefinitionManager(
            IOptions<StaticFileOptions> staticFileOptions, 
            IAuthContext authContext,
            IServiceScopeFactory serviceScopeFactory)
        {
            // Only the provider is kept from the options. If the options carry no provider, the
            // field is null and the first file read fails inside LoadReportFromFile's try,
            // surfacing as its FaultException.
            fileProvider = staticFileOptions.Value.FileProvider;
            this.authContext = authContext;
            this.serviceScopeFactory = serviceScopeFactory;
        }

        public byte[] GetReportDefinitionXml( Guid reportId )
        {
            // The id is resolved by GetReportDefinition and the result is rendered by the private
            // overload below. That overload reads IsDefault first, so the lookup has to return a
            // definition for this call to succeed.
            var report    = this.GetReportDefinition( reportId );
            var reportXml = GetReportDefinitionXml( report );
            return reportXml;
        }

        public byte[] GetLatestReportDefinitionXml( Guid reportId )
        {
            // Uses the newest revision of the group among all accessible reports, drafts included.
            // For a built-in that was never saved, the result is the built-in itself and its file
            // is returned. A group id with no accessible match yields null, and reading its
            // IsDefault then throws.
            var report    = GetLatestReportDefinition( reportId );
            var reportXml = GetReportDefinitionXml( report );
            return reportXml;
        }

        public byte[] GetPublishedReportDefinitionXml(Guid reportId)
        {
            // Same path as GetLatestReportDefinitionXml, but only Live revisions take part. A
            // built-in group whose only stored revision is a draft still resolves here to the
            // built-in entry, because stored drafts are filtered out and the built-in is Live.
            var report = GetPublishReportDefinition(reportId);
            var reportXml = GetReportDefinitionXml(report);
            return reportXml;
        }

        /// <summary>
        /// The reportId is a group id. The method returns true on every path that completes; a
        /// group with no accessible match, or a failing SaveChanges, surfaces as an exception
        /// rather than as false.
        /// </summary>
        public bool SaveReport( Guid reportId, byte[] reportDefinitionXml )
        {
            // The latest revision, drafts included, decides which branch runs below. An id with no
            // accessible match gives null, and the next line throws on reading Revision.
            var report        = GetLatestReportDefinition( reportId );
            // Version and group are copied out before Revision is cleared, because both
            // new-revision branches rebuild Revision from these two values.
            var reportVersion = report.Revision.Version;
            var groupId       = report.Revision.GroupId;
            
            /// Clear the revision as we'll set this later
            report.Revision = null;

            // CreateAuthScope ties the scope to authContext. The context and everything resolved
            // from it are disposed when the block ends, which is after SaveChanges.
            using ( var scope = serviceScopeFactory.CreateAuthScope( authContext ) )
            {
                // This context is fresh for this call. The report came from an untracked query in
                // another scope that is already disposed, so it has to be attached before changes
                // to it can be tracked and saved.
                var coreContext = scope.ServiceProvider.GetRequiredService<CoreDbContext>();

                /// Attach the report we want to save to the context
                coreContext.Attach( report );

                // The uploaded bytes are decoded as UTF-8 into the text that is stored in Xml.
                var definition = Encoding.UTF8.GetString( reportDefinitionXml );

                /// If the report we're saving is a default report, 
                /// instead of saving it as such we revise it and set it as the current report.
                if ( report.IsDefault )
                {
                    // Worked case: saving the built-in "Dose by Zone Summary" turns this in-memory
                    // copy into a draft at version 1 of the same group, with a new row ID and
                    // IsDefault false, and adds it. Later lookups by the same group id then see
                    // this stored draft alongside the built-in entry.
                    report.State          = ReportDefinitionState.Draft;
                    report.IsDefault      = false;
                    report.Revision       = new EntityRevision( 1, groupId );
                    report.Title          = report.Title;
                    report.ID             = Guid.NewGuid( );

                    // Add marks the object as a new row. The insert carries the Xml set below
                    // together with the fields kept from the built-in, such as GroupName, ViewPath
                    // and MasterReportId.
                    coreContext.ReportDefinitions.Add( report );
                }
                /// If the report we're saving has been published, 
                /// instead of saving it as such we revise it and set it as the current report.
                else if ( report.State == ReportDefinitionState.Live )
                {
                    // A live revision is never edited. A new draft is built at version + 1 in the
                    // same group: for example, live version 3 yields a draft at version 4, while
                    // version 3 stays Live and keeps being served by GetPublishedReports. The row
                    // ID is not copied, IsDefault keeps its default value, and Xml is filled in
                    // below.
                    report = new ReportDefinition
                    {
                        Revision         = new EntityRevision( reportVersion + 1, groupId ),
                        Title            = report.Title,
                        GroupName        = report.GroupName,
                        DocumentNumber   = report.DocumentNumber,
                        MasterReportId   = report.MasterReportId,
                        Type             = report.Type,
                        State            = ReportDefinitionState.Draft,
                        ViewPath         = report.ViewPath
                    };

                    // Only the new draft is added; the attached live row gets no property change
                    // after Attach.
                    coreContext.ReportDefinitions.Add( report );
                }

                // In the draft case neither branch ran, so this overwrites the Xml of the attached
                // row itself and no new revision is created. For example, a draft at version 4
                // saved twice stays at version 4 and holds the second upload.
                report.Xml = definition;
                
                // Writes the single insert or update in one call; the scope and its context are
                // disposed right after.
                coreContext.SaveChanges( );
            }

            return true;
        }

        /// <summary>
        /// Gets the latest revision of all reports
        /// </summary>
        public IEnumerable<ReportDefinition> GetLatestReports( ) => this.GetAllReports( ).SelectLatestRevisions( );

        /// <summary>
        /// Returns every stored row, in every revision and state, plus every built-in, keeping only
        /// those the handler allows. A group that has a stored copy appears both as its stored rows
        /// and as its built-in entry; GetLatestReports narrows this list with
        /// SelectLatestRevisions.
        /// </summary>
        public IEnumerable<ReportDefinition> GetAllReports()
        {
            using (var scope = serviceScopeFactory.CreateAuthScope(authContext))
            {
                var coreContext = scope.ServiceProvider.GetRequiredService<CoreDbContext>();
                // The handler decides per definition, built-ins included, whether it is listed. It
                // is resolved from the same scope, so it shares that scope's lifetime.
                var reportAuthorizationHandler = scope.ServiceProvider.GetRequiredService<IReportAuthorizationHandler>();

                // The first ToArray loads the table before Concat, because the built-ins exist
                // only in memory. AsNoTracking leaves the rows as plain objects not tracked by
                // this context, which is disposed at the end of the block. The last ToArray runs
                // HasAccess while the scope and its handler are still alive; returning the lazy
                // sequence instead would call the handler only after disposal.
                return coreContext.ReportDefinitions
                    .AsNoTracking()
                    .ToArray()
                    .Concat(DEFAULT_REPORTS)
                    .Where(m => reportAuthorizationHandler.HasAccess(m))
                    .ToArray();
            }
        }

        /// <summary>
        /// Differs from GetAllReports in two ways: the Live filter runs in the database query, and
        /// the latest-revision selection runs before the access check. Access is therefore checked
        /// only against the definitions that SelectLatestRevisions kept.
        /// </summary>
        public IEnumerable<ReportDefinition> GetPublishedReports()
        {
            using (var scope = serviceScopeFactory.CreateAuthScope(authContext))
            {
                var coreContext = scope.ServiceProvider.GetRequiredService<CoreDbContext>();
                var reportAuthorizationHandler = scope.ServiceProvider.GetRequiredService<IReportAuthorizationHandler>();

                // Every built-in is Live, so all of them join the stored Live rows, and drafts
                // never reach SelectLatestRevisions here. As in GetAllReports, both ToArray calls
                // run inside the scope so that the query and the handler are used before disposal.
                return coreContext.ReportDefinitions
                    .AsNoTracking()
                    .Where(m => m.State == ReportDefinitionState.Live)
                    .ToArray()
                    .Concat(DEFAULT_REPORTS)
                    .SelectLatestRevisions()
                    .Where(m => reportAuthorizationHandler.HasAccess(m))
                    .ToArray();
            }
        }

        /// <summary>
        /// Gets the latest revision of report
        /// <para>You should check the state of the report before attempting to edit it.</para>
        /// </summary>
        private ReportDefinition GetLatestReportDefinition( Guid reportId ) => 
            this.GetLatestReports( )
                .SelectLatestRevisions( )
                .FirstOrDefault( m => m.Revision.GroupId.Equals( reportId ) );
        
        /// <summary>
        /// Gets the latest published revision of report
        /// </summary>
        private ReportDefinition GetPublishReportDefinition(Guid reportId) =>
            this.GetPublishedReports()
                .SelectLatestRevisions()
                .FirstOrDefault(m => m.Revision.GroupId.Equals(reportId));
        
        /// <summary>
        /// Picks the XML source in a fixed order. A built-in is read from its file even if it
        /// carries Xml. A stored row with non-blank Xml is returned as bytes. A stored row whose
        /// Xml is null, empty or whitespace falls back to the blank report file. A null report
        /// throws on the first check.
        /// </summary>
        private byte[] GetReportDefinitionXml( ReportDefinition report )
        {
            /// Read the report definition from the database if it exists else or load the default report from a file
            if ( report.IsDefault )
            {
                return LoadReportFromFile( report );
            }
            else if ( !String.IsNullOrWhiteSpace( report.Xml ) )
            {
                // Stored text becomes bytes in Encoding.Default, whereas SaveReport decoded the
                // upload as UTF-8 before storing it.
                return Encoding.Default
                               .GetBytes( report.Xml );
            }

            /// If all else fails... create a new blank report
            return LoadReportFromFile(BLANK_REPORT);
        }

        /// <summary>
        /// Reads one layout file fully into memory. Every failure inside the try, including the
        /// missing-file case thrown just below and any error from GetFileName or the provider,
        /// leaves as a FaultException that names the report title and carries the original
        /// exception as its inner exception.
        /// </summary>
        private byte[] LoadReportFromFile( ReportDefinition report )
        {
            try
            {
                var fileName = report.GetFileName();
                // Path.Combine appends the name to the folder. If the name were rooted, Combine
                // would return the name alone and the folder would be dropped.
                var path = Path.Combine(LOCAL_REPORT_PATH, fileName);
                var info = fileProvider.GetFileInfo(path);

                // An IFileProvider returns a non-existent entry rather than null for an unknown
                // path, so existence has to be checked explicitly before opening a stream.
                if (!info.Exists)
                {
                    throw new FileNotFoundException("A file with the name '" + fileName + "' could not be found.");
                }

                // Both streams are disposed when the block is left. ToArray takes a copy first, so
                // the returned array stays valid after the memory stream is gone.
                using (var inStream = info.CreateReadStream())
                using (var memStream = new MemoryStream())
                {
                    inStream.CopyTo(memStream);
                    var content = memStream.ToArray();
                    return content;
                }
            }
            catch (Exception e)
            {
                // The message uses the title because a built-in and the blank report have no
                // stored row, and the title is the one field every definition here carries.
                throw new FaultException("Could not get local report data for report with title '" + report.Title + "'.", e);
            }
        }
    }
}
