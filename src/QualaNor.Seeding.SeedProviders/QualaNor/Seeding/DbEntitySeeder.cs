using System.Diagnostics;
using Sylenix.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Extensions;
using QualaNor.Observable.Models;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding;

public class DbEntitySeeder : IDbEntitySeeder
{
    /// <summary>
    /// Entities are saved in chunks of this size, so 120 generated entities give chunks of 50, 50
    /// and 20.
    /// </summary>
    private const int ChunkSize = 50;
    private readonly IEnumerable<IDbEntitySeedProvider> seedProviders;
    private static ILogger log => LogHelper.GetLogger<DbEntitySeeder>();

    public DbEntitySeeder(IEnumerable<IDbEntitySeedProvider> seedProviders)
    {
        this.seedProviders = seedProviders;
    }

    public void Seed(DbContext context, SeedExecutionMode mode)
    {
        var seedStopwatch = Stopwatch.StartNew();
        var providerCount = 0;

        // Only providers for the requested mode run; if none match, the run logs zero providers.
        foreach (var seedProvider in seedProviders.Where(m => m.ExecutionMode == mode))
        {
            providerCount++;
            var seedProviderName = seedProvider.GetType().Name;
            var generateCount = seedProvider.GenerateCount;

            log.Info(m => m("Starting {0} using {1} ({2} entities).", mode, seedProviderName, generateCount));
            var providerStopwatch = Stopwatch.StartNew();

            var generationStopwatch = Stopwatch.StartNew();
            // Materialising the sequence runs Generate once and keeps the generation time
            // separate; Cast throws if an item is not a DbEntity.
            var entities = seedProvider.Generate().Cast<DbEntity>().ToArray();
            var generationTime = generationStopwatch.Elapsed;

            var seededCount = 0;
            var newCount = 0;
            var lookupTime = TimeSpan.Zero;
            var saveTime = TimeSpan.Zero;
            var chunkNumber = 0;

            log.Info(m => m("Generated {0} entities using {1} in {2:F0} ms.", entities.Length, seedProviderName, generationTime.TotalMilliseconds));

            foreach (var chunk in entities.Chunk(ChunkSize))
            {
                chunkNumber++;
                var chunkStopwatch = Stopwatch.StartNew();

                var chunkIds = chunk.Select(e => e.ID).ToHashSet();

                var lookupStopwatch = Stopwatch.StartNew();
                // Each concrete entity type is queried in its own set, and the existing IDs from
                // all types are merged into one set.
                var existingIds = chunk
                    .GroupBy(e => e.GetType())
                    .SelectMany(g =>
                        context.Set(g.Key).Cast<DbEntity>().AsNoTracking()
                            .Where(e => chunkIds.Contains(e.ID))
                            .Select(e => e.ID)
                            .ToList()
                    )
                    .ToHashSet();
                var chunkLookupTime = lookupStopwatch.Elapsed;
                lookupTime += chunkLookupTime;

                var newEntities = chunk.Where(e => !existingIds.Contains(e.ID)).ToList();
                newCount += newEntities.Count;

                var chunkSaveTime = TimeSpan.Zero;
                // A chunk whose entities all exist already is not saved, and its save time stays
                // zero.
                if (newEntities.Count > 0)
                {
                    var saveStopwatch = Stopwatch.StartNew();
                    context.AddRange(newEntities);
                    context.SaveChanges();
                    chunkSaveTime = saveStopwatch.Elapsed;
                    saveTime += chunkSaveTime;
                    // Clearing the tracker after each save keeps it from growing across chunks, so
                    // each chunk starts with nothing tracked.
                    context.ChangeTracker.Clear();
                }

                // This counts new and existing entities alike, so progress is compared with
                // GenerateCount.
                seededCount += chunk.Length;
                log.Info(m => m("Seed progress for {0}: chunk {1}, {2}/{3} entities ({4} new, {5} existing) in {6:F0} ms ({7:F0} ms lookup, {8:F0} ms save).", seedProviderName, chunkNumber, seededCount, generateCount, newCount, seededCount - newCount, chunkStopwatch.Elapsed.TotalMilliseconds, chunkLookupTime.TotalMilliseconds, chunkSaveTime.TotalMilliseconds));
            }

            log.Info(m => m("Seeded {0} entities using {1} in {2:F0} ms ({3} new, {4:F0} ms generation, {5:F0} ms lookup, {6:F0} ms save).", generateCount, seedProviderName, providerStopwatch.Elapsed.TotalMilliseconds, newCount, generationTime.TotalMilliseconds, lookupTime.TotalMilliseconds, saveTime.TotalMilliseconds));
        }

        log.Info(m => m("Completed {0} seeding with {1} providers in {2:F0} ms.", mode, providerCount, seedStopwatch.Elapsed.TotalMilliseconds));
    }
}
