/*
 * Decides whether the current user may open a report definition. A report with no view path is
 * open to everyone. Otherwise dose reports are refused when dose support is off, and a report is
 * refused when the module that owns its view is not installed. Only then is the view path's own
 * authorization check asked.
 */
using System.Collections.Generic;
using System.Linq;
using Sylenix.Mvc.Authorization;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Reporting;
using QualaNor.Modules.IssueReturn.Helpers;
using QualaNor.Modules.Reporting.Extensions;
using QualaNor.Modules.Reporting.Models;

namespace QualaNor.Modules.Reporting.Services
{
    public class ReportAuthorizationHandler : IReportAuthorizationHandler
    {
        private readonly CoreDbContext db;
        private readonly IViewAuthorizationHandler viewAuthorizationHandler;
        private readonly IEnumerable<ReportViewPath> reportViews;
        private readonly IEnumerable<IModuleRegistration> moduleRegistrations;
        private readonly IDoseManager doseManager;

        public ReportAuthorizationHandler(
            CoreDbContext coreDbContext,
            IViewAuthorizationHandler viewAuthorizationHandler,
            IEnumerable<ReportViewPath> reportViews,
            IEnumerable<IModuleRegistration> moduleRegistrations,
            IDoseManager doseManager
            )
        {
            db = coreDbContext;
            this.viewAuthorizationHandler = viewAuthorizationHandler;
            this.reportViews = reportViews;
            this.moduleRegistrations = moduleRegistrations;
            this.doseManager = doseManager;
        }

        /// <summary>
        /// The checks run cheapest first, and any refusal returns false before the view
        /// authorization handler is consulted.
        /// </summary>
        public bool HasAccess(ReportDefinition reportDefinition)
        {
            if (string.IsNullOrEmpty(reportDefinition.ViewPath))
            {
                return true;
            }

            if(reportDefinition.IsDoseReport() && !doseManager.IsDoseSupported())
            {
                return false;
            }

            // Matches the report's view path against the registered report views by exact relative
            // path.
            var view = this.reportViews.FirstOrDefault(m => m.ViewDescriptor.RelativePath == reportDefinition.ViewPath);
            // The modules and their views are built into one assembly, so a view's module is the one
            // its path's first folder names, as ModuleAccessMiddleware reads a page's module.
            var viewModule = this.moduleRegistrations.SingleOrDefault(m => m.ModuleInfo.Name == view?.ViewDescriptor.RelativePath.Split('/')[1]);

            // If no module matches, including when no view was found, the installation check is
            // skipped and view authorization alone decides. SingleOrDefault throws if two
            // registrations share the name.
            if (viewModule != null)
            {
                var isInstalled = this.db.ScopedModules.Any(m => m.Module.Name == viewModule.ModuleInfo.Name);

                if (!isInstalled)
                {
                    return false;
                }
            }
            
            var hasReportAccess = this.viewAuthorizationHandler.HasAccess(reportDefinition.ViewPath);

            return hasReportAccess;
        }
    }
}
