/*
 * Turns a list of migration ids into one SQL script text for a given context. It uses that
 * context's own EF Core migration services, in the order the ids are given. Each migration's up
 * operations are followed by the history-row insert, and transaction start/commit statements are
 * placed around runs of commands that allow a transaction. Each command and transaction statement
 * ends with the provider's batch terminator.
 */
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;

namespace QualaNor.Mvc.Services
{
    internal static class ManagedSqlMigrationScriptGenerator
    {
        /// <summary>
        /// Throws InvalidOperationException on an id the migrations assembly does not know. Callers
        /// rely on this throwing to detect and pinpoint failing migrations.
        /// </summary>
        public static string Generate(DbContext db, IReadOnlyList<string> migrationIds, bool ensureHistoryTable)
        {
            var migrationsAssembly = db.Database.GetService<IMigrationsAssembly>();
            var sqlGenerator = db.Database.GetService<IMigrationsSqlGenerator>();
            var modelRuntimeInitializer = db.Database.GetService<IModelRuntimeInitializer>();
            var historyRepository = db.Database.GetService<IHistoryRepository>();
            ISqlGenerationHelper sqlGenerationHelper = db.Database.GetService<ISqlGenerationHelper>();
            var builder = new StringBuilder();

            if (ensureHistoryTable)
            {
                // The create-if-not-exists history script goes first so the later history inserts
                // have a table to write to.
                AppendCommand(builder, historyRepository.GetCreateIfNotExistsScript(), sqlGenerationHelper);
            }

            foreach (var migrationId in migrationIds)
            {
                if (!migrationsAssembly.Migrations.TryGetValue(migrationId, out var migrationType))
                {
                    throw new InvalidOperationException($"Migration '{migrationId}' was not found in the configured migrations assembly.");
                }

                var migration = migrationsAssembly.CreateMigration(migrationType, db.Database.ProviderName);
                // The migration's target model is runtime-initialized before SQL generation, which
                // needs a finalized model.
                var model = modelRuntimeInitializer.Initialize(migration.TargetModel);
                var commands = sqlGenerator.Generate(migration.UpOperations, model, MigrationsSqlGenerationOptions.Script);
                // The history row records the id with the EF Core product version, matching what a
                // normal migration run writes.
                var historyCommand = historyRepository.GetInsertScript(new HistoryRow(migrationId, ProductInfo.GetVersion()));
                AppendMigration(builder, commands, historyCommand, sqlGenerationHelper);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Opens a transaction before the first command that allows one and commits before any
        /// command that suppresses transactions. The history insert counts as suppressed if any
        /// command in the migration was. For example, A (normal), B (suppressed), C (normal) yields
        /// BEGIN, A, COMMIT, B, BEGIN, C, COMMIT, then the history insert outside a transaction.
        /// All-normal commands yield BEGIN, commands, history, COMMIT.
        /// </summary>
        private static void AppendMigration(
            StringBuilder builder,
            IReadOnlyList<MigrationCommand> commands,
            string historyCommand,
            ISqlGenerationHelper sqlGenerationHelper)
        {
            var transactionStarted = false;

            foreach (var command in commands)
            {
                AppendMigrationCommand(
                    builder,
                    command.CommandText,
                    command.TransactionSuppressed,
                    sqlGenerationHelper,
                    ref transactionStarted);
            }

            AppendMigrationCommand(
                builder,
                historyCommand,
                commands.Any(command => command.TransactionSuppressed),
                sqlGenerationHelper,
                ref transactionStarted);

            // Closes a transaction still open after the last statement, so each migration's block
            // ends committed.
            if (transactionStarted)
            {
                AppendTransactionStatement(builder, sqlGenerationHelper.CommitTransactionStatement, sqlGenerationHelper);
            }
        }

        private static void AppendMigrationCommand(
            StringBuilder builder,
            string commandText,
            bool transactionSuppressed,
            ISqlGenerationHelper sqlGenerationHelper,
            ref bool transactionStarted)
        {
            if (!transactionStarted && !transactionSuppressed)
            {
                AppendTransactionStatement(builder, sqlGenerationHelper.StartTransactionStatement, sqlGenerationHelper);
                transactionStarted = true;
            }

            if (transactionStarted && transactionSuppressed)
            {
                AppendTransactionStatement(builder, sqlGenerationHelper.CommitTransactionStatement, sqlGenerationHelper);
                transactionStarted = false;
            }

            AppendCommand(builder, commandText, sqlGenerationHelper);
        }

        private static void AppendTransactionStatement(StringBuilder builder, string statement, ISqlGenerationHelper sqlGenerationHelper)
        {
            builder.AppendLine(statement);
            builder.Append(sqlGenerationHelper.BatchTerminator);
        }

        /// <summary>
        /// Adds a newline when the command text lacks one, so the batch terminator always starts on
        /// its own line.
        /// </summary>
        private static void AppendCommand(StringBuilder builder, string commandText, ISqlGenerationHelper sqlGenerationHelper)
        {
            builder.Append(commandText);
            if (!commandText.EndsWith(Environment.NewLine, StringComparison.Ordinal))
            {
                builder.AppendLine();
            }

            builder.Append(sqlGenerationHelper.BatchTerminator);
        }
    }
}
