/*
 * Carries to a view the upgrade flags, an optional local script URL, the combined script text and
 * the per-context migration states.
 */
using QualaNor.Mvc.Services;

namespace QualaNor.Mvc.Models;

public sealed class DatabaseUpgradeViewModel
{
    public bool IsUpgradeRequired { get; set; }

    public bool IsLocalRequest { get; set; }

    public string? LocalScriptUrl { get; set; }

    public string CombinedScript { get; set; }

    public IReadOnlyList<ManagedSqlMigrationContextState> Contexts { get; set; } = Array.Empty<ManagedSqlMigrationContextState>();
}
