using QualaNor.Mvc.Resources;

namespace QualaNor.Mvc.Services
{
    /// <summary>
    /// The migration check of one database context: what is applied and pending, and any error met
    /// while inspecting the database or generating its upgrade script.
    /// </summary>
    public sealed class ManagedSqlMigrationContextState
    {
        public string Name { get; set; }

        public string ProviderName { get; set; }

        public string[] AppliedMigrations { get; set; } = [];

        public string[] PendingMigrations { get; set; } = [];

        /// <summary>
        /// Stays true until reading the migration history of the database fails.
        /// </summary>
        public bool CanInspectDatabase { get; set; } = true;

        public string InspectionError { get; set; }

        public string Script { get; set; }

        public string ScriptGenerationError { get; set; }

        public string FailedMigration { get; set; }

        /// <summary>
        /// The first migration of the assembly, set only when the database history lacks it.
        /// </summary>
        public string MigrationBaselineMigration { get; set; }

        public bool RequiresConnectionConfiguration => !CanInspectDatabase;

        public bool HasGeneratedScript => !string.IsNullOrWhiteSpace(Script);

        public bool HasScriptGenerationError => !string.IsNullOrWhiteSpace(ScriptGenerationError);

        public bool HasMigrationBaselineError => !string.IsNullOrWhiteSpace(MigrationBaselineMigration);

        public string MigrationBaselineError => HasMigrationBaselineError
            ? string.Format(LocalizedText.ManagedSqlMigration_MigrationBaselineError, MigrationBaselineMigration)
            : null;

        public string DisplayScript => Script ?? string.Empty;
    }
}
