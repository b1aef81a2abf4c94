/*
 * Works out, at startup, whether the Identity, Domain and Core database contexts need schema
 * migrations, and builds the SQL needed to apply them. Evaluate first runs a cheap baseline check
 * on all three contexts. It only builds full per-context migration scripts when migrations are
 * enabled in configuration and that check found no problems. CombinedScript then merges the
 * per-context results into one commented script for display. An instance can also hold a
 * replacement state through Update/Current and a one-way restart flag, both read and written with
 * volatile access.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Configuration;
using System.Linq;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.Extensions;
using QualaNor.Mvc.Resources;

namespace QualaNor.Mvc.Services
{
    public sealed class ManagedSqlMigrationRuntimeState
    {
        /// <summary>
        /// Replacement state published by Update; null until then, so Current falls back to this
        /// instance.
        /// </summary>
        private ManagedSqlMigrationRuntimeState? current;
        /// <summary>
        /// Flag kept as an int so it can go through Volatile; 0 means not requested, 1 means
        /// requested, and no shown code resets it.
        /// </summary>
        private int recoveryRestartRequested;

        public static ManagedSqlMigrationRuntimeState? Preflight { get; set; }

        /// <summary>
        /// Volatile read so a state stored by Update on another thread is seen here without a lock.
        /// </summary>
        public ManagedSqlMigrationRuntimeState Current => Volatile.Read(ref current) ?? this;

        public bool RecoveryRestartRequested => Volatile.Read(ref recoveryRestartRequested) != 0;

        public void Update(ManagedSqlMigrationRuntimeState state)
        {
            Volatile.Write(ref current, state);
        }

        public void RequestRecoveryRestart()
        {
            Volatile.Write(ref recoveryRestartRequested, 1);
        }

        public bool IsEnabled { get; set; }

        public bool IsUpgradeRequired { get; set; }

        public IReadOnlyList<ManagedSqlMigrationContextState> Contexts { get; set; } = [];

        /// <summary>
        /// If any context has a baseline error, only those contexts are reported and no scripts are
        /// shown. Otherwise each context with work or an error gets a block: a "-- Name (Provider)"
        /// header, any labelled error lines, the pending list, a blank line, then its
        /// DisplayScript. Blocks are separated by three newlines, in Identity, Domain, Core order.
        /// For example, Core with pending M1 and M2 gives the header, "-- &lt;pending label&gt; M1,
        /// M2", an empty line and the script. With no matching contexts the localized "no
        /// migrations required" text is returned.
        /// </summary>
        public string CombinedScript
        {
            get
            {
                var baselineErrorScripts = Contexts
                    .Where(m => m.HasMigrationBaselineError)
                    .Select(m => $"-- {m.Name} ({m.ProviderName}){Environment.NewLine}-- {LocalizedText.ManagedSqlMigration_MigrationBaselineErrorLabel} {m.MigrationBaselineError}")
                    .ToArray();

                if (baselineErrorScripts.Length > 0)
                {
                    return string.Join(Environment.NewLine + Environment.NewLine + Environment.NewLine, baselineErrorScripts);
                }

                var scripts = Contexts
                    .Where(m => m.PendingMigrations.Any() || m.RequiresConnectionConfiguration || m.HasScriptGenerationError || m.HasMigrationBaselineError)
                    .Select(m => $"-- {m.Name} ({m.ProviderName}){Environment.NewLine}" +
                                (m.RequiresConnectionConfiguration ? $"-- {LocalizedText.ManagedSqlMigration_DatabaseInspectionErrorLabel} {m.InspectionError}{Environment.NewLine}" : string.Empty) +
                                (m.HasScriptGenerationError ? $"-- {LocalizedText.ManagedSqlMigration_MigrationScriptGenerationErrorLabel} {m.ScriptGenerationError}{Environment.NewLine}" : string.Empty) +
                                (!string.IsNullOrWhiteSpace(m.FailedMigration) ? $"-- {LocalizedText.ManagedSqlMigration_FailingMigrationLabel} {m.FailedMigration}{Environment.NewLine}" : string.Empty) +
                                (m.HasMigrationBaselineError ? string.Empty : m.PendingMigrations.Any() ? $"-- {LocalizedText.ManagedSqlMigration_PendingMigrationsLabel} {string.Join(", ", m.PendingMigrations)}{Environment.NewLine}" : string.Empty) +
                                $"{Environment.NewLine}{m.DisplayScript}")
                    .ToArray();

                return scripts.Length > 0
                    ? string.Join(Environment.NewLine + Environment.NewLine + Environment.NewLine, scripts)
                    : LocalizedText.ManagedSqlMigration_NoMigrationsRequired;
            }
        }

        /// <summary>
        /// Two passes. The baseline pass only reads migration ids and database history, and its
        /// result is returned as-is when migrations are disabled or a problem was found. The second
        /// pass builds fresh contexts and generates scripts, then recomputes IsUpgradeRequired to
        /// also count pending migrations. A baseline error only counts in the first pass.
        /// </summary>
        public static ManagedSqlMigrationRuntimeState Evaluate(IConfiguration configuration)
        {
            var runtimeState = new ManagedSqlMigrationRuntimeState
            {
                IsEnabled = configuration.GetValue<bool>("ManagedSqlMigrations:Enabled"),
            };

            // Contexts are listed in a fixed order that CombinedScript keeps in its output.
            runtimeState.Contexts =
            [
                EvaluateIdentityContextBaseline(configuration),
                EvaluateDomainContextBaseline(configuration),
                EvaluateCoreContextBaseline(configuration),
            ];
            runtimeState.IsUpgradeRequired = runtimeState.Contexts.Any(m => !m.CanInspectDatabase || m.HasScriptGenerationError || m.HasMigrationBaselineError);
            if (!runtimeState.IsEnabled || runtimeState.IsUpgradeRequired)
            {
                return runtimeState;
            }

            runtimeState.Contexts =
            [
                EvaluateIdentityContext(configuration),
                EvaluateDomainContext(configuration),
                EvaluateCoreContext(configuration),
            ];
            runtimeState.IsUpgradeRequired = runtimeState.Contexts.Any(m => !m.CanInspectDatabase || m.PendingMigrations.Any() || m.HasScriptGenerationError);

            return runtimeState;
        }

        /// <summary>
        /// Each evaluator builds its own options from configuration and creates a context without
        /// interceptors or service provider. The context is disposed as soon as its state is
        /// captured, so the returned state holds no live context.
        /// </summary>
        private static ManagedSqlMigrationContextState EvaluateIdentityContext(IConfiguration configuration)
        {
            var optionsBuilder = new DbContextOptionsBuilder<IdentityDbContext>();
            optionsBuilder.ConfigureDatabaseConnection(configuration);

            using var identityDbContext = new IdentityDbContext(optionsBuilder.Options, interceptors: null);
            return EvaluateContext("Identity", identityDbContext);
        }

        private static ManagedSqlMigrationContextState EvaluateDomainContext(IConfiguration configuration)
        {
            var optionsBuilder = new DbContextOptionsBuilder<DomainDbContext>();
            optionsBuilder.ConfigureDatabaseConnection(configuration);

            using var domainDbContext = new DomainDbContext(serviceProvider: null, options: optionsBuilder.Options);
            return EvaluateContext("Domain", domainDbContext);
        }

        private static ManagedSqlMigrationContextState EvaluateCoreContext(IConfiguration configuration)
        {
            var optionsBuilder = new DbContextOptionsBuilder<CoreDbContext>();
            optionsBuilder.ConfigureDatabaseConnection(configuration);

            using var coreDbContext = new CoreDbContext(AuthContext.FullSystemAccess, serviceProvider: null, options: optionsBuilder.Options, licenseHelper: null, overrideAccessPrevention: false, pipeline: null);
            return EvaluateContext("Core", coreDbContext);
        }

        private static ManagedSqlMigrationContextState EvaluateIdentityContextBaseline(IConfiguration configuration)
        {
            var optionsBuilder = new DbContextOptionsBuilder<IdentityDbContext>();
            optionsBuilder.ConfigureDatabaseConnection(configuration);

            using var identityDbContext = new IdentityDbContext(optionsBuilder.Options, interceptors: null);
            return EvaluateContextBaseline("Identity", identityDbContext);
        }

        private static ManagedSqlMigrationContextState EvaluateDomainContextBaseline(IConfiguration configuration)
        {
            var optionsBuilder = new DbContextOptionsBuilder<DomainDbContext>();
            optionsBuilder.ConfigureDatabaseConnection(configuration);

            using var domainDbContext = new DomainDbContext(serviceProvider: null, options: optionsBuilder.Options);
            return EvaluateContextBaseline("Domain", domainDbContext);
        }

        private static ManagedSqlMigrationContextState EvaluateCoreContextBaseline(IConfiguration configuration)
        {
            var optionsBuilder = new DbContextOptionsBuilder<CoreDbContext>();
            optionsBuilder.ConfigureDatabaseConnection(configuration);

            using var coreDbContext = new CoreDbContext(AuthContext.FullSystemAccess, serviceProvider: null, options: optionsBuilder.Options, licenseHelper: null, overrideAccessPrevention: false, pipeline: null);
            return EvaluateContextBaseline("Core", coreDbContext);
        }

        /// <summary>
        /// Collects migration ids and database history without generating SQL. If the migration ids
        /// cannot be read, only ScriptGenerationError is set and the method returns early. A
        /// database that cannot be inspected counts as having no applied migrations, so it is never
        /// flagged for a baseline mismatch.
        /// </summary>
        private static ManagedSqlMigrationContextState EvaluateContextBaseline(string name, DbContext db)
        {
            var result = new ManagedSqlMigrationContextState
            {
                Name = name,
                ProviderName = db.Database.ProviderName,
            };

            string[] historyMigrations;
            try
            {
                var migrationsAssembly = db.Database.GetService<IMigrationsAssembly>();
                historyMigrations = migrationsAssembly.Migrations.Keys.ToArray();
            }
            catch (Exception ex)
            {
                result.ScriptGenerationError = ex.Message;
                return result;
            }

            try
            {
                result.AppliedMigrations = db.Database.GetAppliedMigrations().ToArray();
                result.PendingMigrations = db.Database.GetPendingMigrations().ToArray();
            }
            catch (Exception ex)
            {
                result.CanInspectDatabase = false;
                result.InspectionError = ex.Message;
                result.AppliedMigrations = [];
            }

            var firstHistoryMigration = historyMigrations.FirstOrDefault();
            // A baseline mismatch means the database has history but lacks the first id the
            // migrations assembly lists, compared ordinally. For example, assembly [M1, M2] with
            // applied [M2] records M1 as MigrationBaselineMigration. An empty database records
            // nothing.
            if (result.AppliedMigrations.Any()
                && !string.IsNullOrWhiteSpace(firstHistoryMigration)
                && !result.AppliedMigrations.Contains(firstHistoryMigration, StringComparer.Ordinal))
            {
                result.MigrationBaselineMigration = firstHistoryMigration;
                return result;
            }

            return result;
        }

        /// <summary>
        /// Full evaluation: same reads as the baseline, plus SQL generation for whatever is
        /// pending.
        /// </summary>
        private static ManagedSqlMigrationContextState EvaluateContext(string name, DbContext db)
        {
            var result = new ManagedSqlMigrationContextState
            {
                Name = name,
                ProviderName = db.Database.ProviderName,
            };

            string[] historyMigrations;
            try
            {
                var migrationsAssembly = db.Database.GetService<IMigrationsAssembly>();
                historyMigrations = migrationsAssembly.Migrations.Keys.ToArray();
            }
            catch (Exception ex)
            {
                result.ScriptGenerationError = ex.Message;
                return result;
            }

            try
            {
                result.AppliedMigrations = db.Database.GetAppliedMigrations().ToArray();
                result.PendingMigrations = db.Database.GetPendingMigrations().ToArray();
            }
            catch (Exception ex)
            {
                // When the database cannot be read, every known migration is treated as pending.
                // The script is built from scratch with the history-table creation included, so it
                // can be run against an empty database.
                result.CanInspectDatabase = false;
                result.InspectionError = ex.Message;
                result.AppliedMigrations = [];
                result.PendingMigrations = historyMigrations;

                try
                {
                    result.Script = ManagedSqlMigrationScriptGenerator.Generate(db, historyMigrations, ensureHistoryTable: true);
                }
                catch (Exception scriptGenerationException)
                {
                    SetScriptGenerationError(result, db, historyMigrations, scriptGenerationException);
                }
            }

            // Returning here keeps the script built in the inspection-failure branch and skips
            // generation when nothing is pending.
            if (!result.CanInspectDatabase || !result.PendingMigrations.Any())
            {
                return result;
            }

            try
            {
                // The history table is only created in the script when the database reports no
                // applied migrations. For example, applied [] and pending [M1, M2] gives
                // ensureHistoryTable true.
                result.Script = ManagedSqlMigrationScriptGenerator.Generate(db, result.PendingMigrations, ensureHistoryTable: !result.AppliedMigrations.Any());
            }
            catch (Exception ex)
            {
                SetScriptGenerationError(result, db, result.PendingMigrations, ex);
            }

            return result;
        }

        private static void SetScriptGenerationError(
            ManagedSqlMigrationContextState result,
            DbContext db,
            IReadOnlyList<string> migrations,
            Exception exception)
        {
            result.ScriptGenerationError = exception.Message;
            result.FailedMigration = FindFailedMigration(db, migrations);
        }

        /// <summary>
        /// Generates each migration on its own, without history-table creation, and returns the
        /// first id that throws. Returns null when every migration generates alone, which leaves
        /// FailedMigration empty so CombinedScript skips its label. Costs one generation per
        /// migration up to the failure.
        /// </summary>
        private static string? FindFailedMigration(DbContext db, IReadOnlyList<string> migrations)
        {
            foreach (var migration in migrations)
            {
                try
                {
                    ManagedSqlMigrationScriptGenerator.Generate(db, [migration], ensureHistoryTable: false);
                }
                catch
                {
                    return migration;
                }
            }

            return null;
        }
    }
}
