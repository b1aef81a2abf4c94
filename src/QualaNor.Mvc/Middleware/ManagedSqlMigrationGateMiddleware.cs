/*
 * Keeps the web app on the database upgrade screens while managed SQL migrations need attention.
 * Every request except the readiness probe, static assets and the currently allowed upgrade page
 * is rewritten to a GET of one upgrade page and then passed on. Which page is allowed depends on
 * showLocalScript: a local caller with script work to see gets the script page and its download,
 * and everyone else gets the plain upgrade page. The migration state is read from
 * ManagedSqlMigrationRuntimeState.Current on each request.
 */
using System.Linq;
using QualaNor.Mvc.Controllers;
using QualaNor.Mvc.Services;
using Microsoft.AspNetCore.Http;

namespace QualaNor.Mvc.Middleware;

public sealed class ManagedSqlMigrationGateMiddleware
{
	private static readonly PathString UpgradePagePath = new PathString("/DatabaseUpgrade");

	private static readonly PathString UpgradeScriptPath = new PathString("/DatabaseUpgrade/Script");

	private static readonly PathString UpgradeDownloadPath = new PathString("/DatabaseUpgrade/Download");

	private static readonly PathString ReadyPath = new PathString("/DatabaseUpgrade/Ready");

	private static readonly PathString ContentPath = new PathString("/Content");

	private static readonly PathString FontsPath = new PathString("/fonts");

	private static readonly PathString ScriptsPath = new PathString("/Scripts");

	private static readonly PathString LibPath = new PathString("/lib");

	private static readonly PathString DataGridPath = new PathString("/DataGrid");

	private static readonly PathString FaviconIcoPath = new PathString("/favicon.ico");

	private static readonly PathString FaviconPngPath = new PathString("/favicon.png");

	private static readonly PathString RobotsPath = new PathString("/robots.txt");

	private static readonly PathString UnsupportedBrowserPath = new PathString("/UnsupportedBrowser.html");

	private readonly RequestDelegate next;

	private readonly ManagedSqlMigrationRuntimeState migrationState;

	public ManagedSqlMigrationGateMiddleware(RequestDelegate next, ManagedSqlMigrationRuntimeState migrationState)
	{
		this.next = next;
		this.migrationState = migrationState;
	}

	public Task Invoke(HttpContext context)
	{
		// The readiness probe is answered here with 503 and no-store and never reaches the rest of
		// the pipeline.
		if (context.Request.Path == ReadyPath)
		{
			context.Response.Headers.CacheControl = "no-store";
			context.Response.StatusCode = 503;
			return Task.CompletedTask;
		}
		bool isLocal = LicenseController.IsLocal(context.Request);
		ManagedSqlMigrationRuntimeState current = migrationState.Current;
		// This is true only for a local request with migrations enabled where some context has a
		// generated script or a baseline error, or can be inspected and has pending migrations or
		// a script-generation error.
		bool showLocalScript = isLocal && current.IsEnabled && current.Contexts.Any((ManagedSqlMigrationContextState m) => m.HasGeneratedScript || m.HasMigrationBaselineError || (m.CanInspectDatabase && (m.PendingMigrations.Any() || m.HasScriptGenerationError)));
		if (IsUpgradeToolRequest(context, showLocalScript))
		{
			return next(context);
		}
		PathString target = (showLocalScript ? UpgradeScriptPath : UpgradePagePath);
		if (context.Request.Path != target)
		{
			// Example: a remote POST to /Orders?id=5 continues as GET /DatabaseUpgrade with no
			// query string.
			context.Request.Path = target;
			context.Request.QueryString = QueryString.Empty;
		}
		context.Request.Method = HttpMethods.Get;
		return next(context);
	}

	private bool IsUpgradeToolRequest(HttpContext context, bool showLocalScript)
	{
		if (IsStaticAssetRequest(context.Request.Path))
		{
			return true;
		}
		// The script and download paths are reachable only when showLocalScript is true, and the
		// plain page only when it is false, so each caller sees exactly one upgrade view.
		if ((context.Request.Path == UpgradeScriptPath && showLocalScript) || (context.Request.Path == UpgradeDownloadPath && showLocalScript))
		{
			return true;
		}
		if (context.Request.Path == UpgradePagePath && !showLocalScript)
		{
			return true;
		}
		return false;
	}

	private bool IsStaticAssetRequest(PathString path)
	{
		// Folder prefixes match on whole segments, so /Content/site.css passes but /ContentX does
		// not. The single files must match exactly, and PathString comparison ignores case.
		if (!path.StartsWithSegments(ContentPath) && !path.StartsWithSegments(FontsPath) && !path.StartsWithSegments(ScriptsPath) && !path.StartsWithSegments(LibPath) && !path.StartsWithSegments(DataGridPath) && !(path == FaviconIcoPath) && !(path == FaviconPngPath) && !(path == RobotsPath))
		{
			return path == UnsupportedBrowserPath;
		}
		return true;
	}
}
