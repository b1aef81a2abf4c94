/*
 * Common base for the authenticated API controllers. It holds the injected database context and a
 * server version, which is read once per process from the assembly that contains LicenseInfo.
 */
using Sylenix.CS.Universal.Classes;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Modules.IssueReturn.Models;
using System.Reflection;

namespace QualaNor.Mvc.Controllers.api.Abstractions;

/// <summary>
/// Derived controllers inherit this attribute, so their actions require an authenticated user
/// unless an action is marked AllowAnonymous.
/// </summary>
[Authorize]
public abstract class ApiController : ControllerBase
{
    protected readonly CoreDbContext db;
    protected static readonly Version serverVersion;

    static ApiController()
    {
        Assembly assembly = typeof(LicenseInfo).Assembly;
        AssemblyName assemblyName = assembly.GetName();
        serverVersion = assemblyName.Version!;
    }

    protected ApiController(CoreDbContext db)
    {
        this.db = db;
    }

    /// <summary>
    /// Each subclass sets its own rule for which client API versions it accepts.
    /// </summary>
    public abstract ApiResponse CheckApiVersion(ApiVersionInfo apiVersionInfo);
}
