/*
 * Serves the database upgrade page, and serves the combined migration script as a page or a
 * download to local requests only. Every action reads the current snapshot from the injected
 * migration state, and non-local requests to Script or Download get 404.
 */
using Sylenix.Mvc.Builders;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Mvc.Models;
using QualaNor.Mvc.Services;
using System.Text;

namespace QualaNor.Mvc.Controllers;

[Authorize]
public class DatabaseUpgradeController : Controller
{
    private readonly ManagedSqlMigrationRuntimeState migrationState;

    public DatabaseUpgradeController(ManagedSqlMigrationRuntimeState migrationState)
    {
        this.migrationState = migrationState;
    }

    [HttpGet]
    public ActionResult Index()
    {
        return View(CreateViewModel());
    }

    [HttpGet]
    public ActionResult Script()
    {
        if (!LicenseController.IsLocal(Request))
        {
            return NotFound();
        }

        return View(CreateViewModel());
    }

    [HttpGet]
    public IActionResult Download()
    {
        if (!LicenseController.IsLocal(Request))
        {
            return NotFound();
        }

        var state = migrationState.Current;
        // The file is named .sql only when no context has a baseline error and at least one
        // generated a script; otherwise it is .txt.
        var fileName = state.Contexts.Any(m => m.HasMigrationBaselineError) || !state.Contexts.Any(m => m.HasGeneratedScript)
            ? "QualaNor-DatabaseUpgrade.txt"
            : "QualaNor-DatabaseUpgrade.sql";

        // A null combined script yields an empty file instead of an error.
        return File(Encoding.UTF8.GetBytes(state.CombinedScript ?? string.Empty), "text/plain", fileName);
    }

    private DatabaseUpgradeViewModel CreateViewModel()
    {
        var state = migrationState.Current;
        var isLocal = LicenseController.IsLocal(Request);

        return new DatabaseUpgradeViewModel
        {
            IsUpgradeRequired = state.IsUpgradeRequired,
            IsLocalRequest = isLocal,
            LocalScriptUrl = Request.Scheme + "://localhost" + (Request.Host.Port.HasValue ? $":{Request.Host.Port.Value}" : string.Empty) + Url.Action(nameof(Script), "DatabaseUpgrade"),
            CombinedScript = state.CombinedScript,
            Contexts = state.Contexts
        };
    }
}
