/*
 * Puts the DevExpress report designer endpoints behind the Authorize attribute, so unauthenticated
 * requests are rejected before the base controller and its injected service handle them.
 */
using DevExpress.AspNetCore.Reporting.ReportDesigner;
using DevExpress.AspNetCore.Reporting.ReportDesigner.Native.Services;

using Microsoft.AspNetCore.Authorization;

namespace QualaNor.Modules.Reporting.Controllers;

[Authorize]
public class CustomReportDesignerController : DevExpress.AspNetCore.Reporting.ReportDesigner.ReportDesignerController
{
    public CustomReportDesignerController(IReportDesignerMvcControllerService controllerService)
        : base(controllerService)
    { }
}
