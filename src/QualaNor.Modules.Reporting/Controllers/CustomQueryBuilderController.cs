/*
 * Exposes the DevExpress query builder endpoints only to authenticated users, leaving all request
 * handling to the base controller and its injected service.
 */
using DevExpress.AspNetCore.Reporting.QueryBuilder;
using DevExpress.AspNetCore.Reporting.QueryBuilder.Native.Services;
using Microsoft.AspNetCore.Authorization;

namespace QualaNor.Modules.Reporting.Controllers;

[Authorize]
public class CustomQueryBuilderController : QueryBuilderController
{
    public CustomQueryBuilderController(IQueryBuilderMvcControllerService controllerService)
        : base(controllerService)
    { }
}
