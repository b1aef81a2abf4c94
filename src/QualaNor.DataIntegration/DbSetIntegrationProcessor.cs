/*
 * Uploads the rows of one Entity Framework Core DbSet to a remote import service in chunks and
 * keeps local failure tracking in step with the results. Process left-joins each entity to its
 * ImportFailure row for this table and hashes every entity. When the hash no longer matches the
 * stored one, the retry count is reset; entities whose retry count has reached the configured
 * maximum are dropped. Each chunk goes through TryImport, which turns any exception into an
 * unsuccessful response, and RecordTransaction then adds a history row. Reported failures create
 * or update ImportFailure rows, a successful response removes the imported entities and their
 * failure rows, and SaveChanges on the shared context commits each chunk.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.DataIntegration.Converters;
using QualaNor.DataIntegration.Database;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Net.Responses;
using QualaNor.DataIntegration.Options;
using QualaNor.DataIntegration.Resources;
using Sylenix.CS.Universal.Classes;
using Sylenix.Logging;

namespace QualaNor.DataIntegration
{
    /// <summary>
    /// TEntity is limited to IImportModel, which is where the ID used for joining and matching
    /// failures comes from.
    /// </summary>
    public class DbSetIntegrationProcessor<TEntity> : IDbSetIntegrationProcessor
        where TEntity : class, IImportModel
    {
        /// <summary>
        /// This is a property, so the logger is fetched from LogHelper on each use rather than
        /// stored.
        /// </summary>
        private static ILogger log => LogHelper.GetLogger<DbSetIntegrationProcessor<TEntity>>();

        private readonly IOptions<TransactionHistoryOptions> transactionHistoryOptions;
        private readonly IOptions<ImportClientOptions> importClientOptions;
        private readonly DataIntegrationDbContext db;
        private readonly DbSet<TEntity> dbSet;
        /// <summary>
        /// Resolves the options here and a fresh ImportClient on every TryImport call.
        /// </summary>
        private readonly IServiceProvider scope;

        public DbSetIntegrationProcessor(DataIntegrationDbContext db, DbSet<TEntity> dbSet, IServiceProvider scope)
        {
            this.db = db;
            this.dbSet = dbSet;
            this.scope = scope;

            // EntityType throws when TEntity is not in the model, so an unmapped type fails at
            // construction; the table name is computed once and reused for every failure lookup.
            TableName = EntityType.GetTableName()!;

            transactionHistoryOptions = scope.GetRequiredService<IOptions<TransactionHistoryOptions>>();
            importClientOptions = scope.GetRequiredService<IOptions<ImportClientOptions>>();
        }

        public IEntityType EntityType =>
            db.Model.FindEntityType(EntityClrType)
            ?? throw new NullReferenceException(string.Format(LocalizedText.DbSetIntegrationProcessor_Exception_CouldNotFindEntityType, EntityClrType.FullName));

        public Type EntityClrType => typeof(TEntity);

        public string TableName { get; }

        public async Task Process(CancellationToken cancellationToken)
        {
            // The options are read once, so every chunk in this run uses the same maximum retry
            // count.
            var currentOptions = transactionHistoryOptions.Value;

            // The group join with DefaultIfEmpty makes a left outer join, so ImportFailure is null
            // for entities with no recorded failure. Failures from all tables share one set, so
            // the join also filters by TableName.
            var query = from entity in dbSet
                        join importFailure in db.ImportFailures.Where(f => f.TableName == TableName) on entity.ID equals importFailure.EntityId into importFailures
                        from importFailure in importFailures.DefaultIfEmpty()
                        select new { Entity = entity, ImportFailure = importFailure };

            // The query has not run yet; Any executes it just to test for rows, and the projection
            // below enumerates it again.
            var queryResult = query.AsEnumerable();
            if (!queryResult.Any())
            {
                log.Debug(m => m("Skipped uploading records from the {0} table because it is empty.", TableName));
                return;
            }

            // ToArray fixes the tracked ImportFailure instances, so the retry changes made below
            // reach SaveChanges.
            var items =
                queryResult
                .Select(item => new
                {
                    item.Entity,
                    item.ImportFailure,
                    Hash = HashConverter.Sha256Convert(item.Entity),
                })
                .ToArray()
            ;
            foreach (var item in items.Where(m => m.ImportFailure != null))
            {
                // A null stored hash is compared as an empty array and so always counts as
                // changed. For example, a record with RetryCount 5 and no hash gets RetryCount 0
                // and the current hash.
                if (!item.Hash.SequenceEqual(item.ImportFailure!.EntityHash ?? Array.Empty<byte>()))
                {
                    // Object changed. Clear `RetryCount` so the same entity can be considered for import upload again.
                    // Update the hash to include the recent changes.
                    item.ImportFailure.RetryCount = 0;
                    item.ImportFailure.EntityHash = item.Hash;
                }
            }

            // Filter out any failed uploads that have exceeded the Max Retry Count.
            items =
                items
                .Where(m =>
                    m.ImportFailure == null ||
                    m.ImportFailure.RetryCount < currentOptions.ImportFailureMaxRetryCount
                )
                .ToArray()
            ;
            // This is reached when every row has a failure record at or above the maximum. With a
            // maximum of 3, a row at 3 is excluded and a row at 2 is kept.
            if (!items.Any())
            {
                log.Debug(m => m("Skipped uploading records from the {0} table because all records are failing to import and have exceeded their retry count.", TableName));
                return;
            }

            // Split the data into manageable chunks
            var clientOptions = importClientOptions.Value;
            log.Debug(m => m("Chunk Size = {0} records at a time.", clientOptions.ChunkSize));
            // Chunk throws if ChunkSize is below 1. For example, 250 items with ChunkSize 100 give
            // batches of 100, 100 and 50.
            using var chunks =
                items
                    .Chunk(clientOptions.ChunkSize)
                    .Select(m => m.ToArray())
                    .GetEnumerator()
            ;

            while (chunks.MoveNext())
            {
                var batch = chunks.Current;
                // The try is per batch, so one bad batch does not stop the rest. Changes it
                // tracked before failing stay in the context and are saved by a later batch's
                // SaveChanges.
                try
                {
                    var entities = batch.Select(m => m.Entity).ToArray();
                    log.Debug(m => m("Uploading {0} records from the {1} table...", entities.Length, TableName));

                    // TryImport catches its own exceptions, so a response is always returned here.
                    var response = await TryImport(entities!, cancellationToken).ConfigureAwait(false);

                    // History is recorded whether or not the upload succeeded.
                    RecordTransaction(entities!, response);

                    // Create `ImportFailure` records to track entities failing to import.
                    foreach (var failure in response.Data?.Failures ?? Enumerable.Empty<ImportFailureResponse>())
                    {
                        log.Error(m => m("Failed to import {0} entity. {1} (entityId: {2})", typeof(TEntity).Name, failure.Reason, failure.ImportId));

                        // First throws if the service reports an ID that is not in this batch; the
                        // catch below then skips this batch's SaveChanges.
                        var item = batch.First(m => m.Entity.ID == failure.ImportId);

                        if (item.ImportFailure == null)
                        {
                            // Log the first time a failure is detected for this entity.
                            var importFailure = new ImportFailure
                            {
                                EntityId = failure.ImportId,
                                TableName = TableName,
                                ErrorMessage = failure.Reason,
                                EntityHash = item.Hash,
                            };
                            db.ImportFailures.Add(importFailure);
                        }
                        else
                        {
                            // Changes the tracked record in place; it is saved with the batch.
                            item.ImportFailure!.RetryCount++;
                            item.ImportFailure.ErrorMessage = failure.Reason;
                        }
                    }

                    // Data is assumed present when the response is successful.
                    if (response.Successful)
                    {
                        // Remove any sucessfully imported entities from both the local and remote database as needed.
                        var importedEntities =
                            entities!
                                .ExceptBy(
                                    response.Data!.Failures.Select(m => m.ImportId),
                                    m => m.ID
                                )
                        ;
                        // For example, with batch IDs 1, 2 and 3 and a reported failure for 2,
                        // entities 1 and 3 are removed.
                        foreach (var importedEntity in importedEntities)
                        {
                            dbSet.Remove(importedEntity);
                            // This queries the database once per entity, so it finds only failure
                            // rows that were already saved.
                            var importFailure =
                                db.ImportFailures
                                    .FirstOrDefault(m =>
                                        m.TableName == TableName &&
                                        m.EntityId == importedEntity.ID
                                    )
                            ;
                            if (importFailure != null)
                            {
                                db.ImportFailures.Remove(importFailure);
                            }
                        }
                    }

                    // The batch's deletions, failure rows and history row are committed together.
                    db.SaveChanges();
                }
                catch(Exception ex)
                {
                    log.Error(m => m("Failed to upload {0} records from the {1} table.", batch.Length, TableName), ex);
                }
            }
        }

        /// <summary>
        /// When Data is missing, the whole batch counts as failed. Otherwise, 100 entities with
        /// FailedCount 4 are logged as 96 succeeded.
        /// </summary>
        void RecordTransaction(TEntity[] entities, ApiResponse<ImportResponse> apiResponse)
        {
            var transaction = new DbSetImportTransaction
            {
                TableName = TableName,
                FailedCount = apiResponse.Data?.FailedCount ?? entities.Length,
                UpdatedCount = apiResponse.Data?.UpdatedCount ?? 0,
                AddedCount = apiResponse.Data?.AddedCount ?? 0,
                ErrorMessage = apiResponse.Successful ? null : apiResponse.Message,
            };
            db.TransactionHistory.Add(transaction);

            log.Info(m => m("Import Statistics: Succeeded = {0}, Failed = {1}, Added = {2}, Updated = {3}. {4}",
                entities.Length - transaction.FailedCount,
                transaction.FailedCount,
                transaction.AddedCount,
                transaction.UpdatedCount,
                transaction.ErrorMessage
            ));
        }

        async Task<ApiResponse<ImportResponse>> TryImport(TEntity[] entities, CancellationToken cancellationToken)
        {
            try
            {
                // A new ImportClient is resolved for each batch from the provider.
                var importClient = scope.GetRequiredService<ImportClient>();

                // The version check runs before every upload; if it throws, the upload is skipped
                // and the exception goes to the catch below.
                await importClient.CheckApiVersion<TEntity>(cancellationToken).ConfigureAwait(false);

                return await importClient.ImportEntities(entities, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // The response has no Data, so RecordTransaction counts the whole batch as failed
                // and no ImportFailure rows are created.
                return new ApiResponse<ImportResponse>
                {
                    Successful = false,
                    Message = ex.Message,
                };
            }
        }
    }
}
