using Microsoft.EntityFrameworkCore;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding;

/// <summary>
/// Aggregates and executes all registered <see cref="IDbEntitySeedProvider"/> implementations
/// against a given <see cref="DbContext"/>.
/// </summary>
public interface IDbEntitySeeder
{
    /// <summary>
    /// Seeds all registered providers for <paramref name="mode"/> against
    /// <paramref name="context"/>.
    /// </summary>
    /// <param name="context">The target context.</param>
    /// <param name="mode">Whether this run is from startup or background work.</param>
    void Seed(DbContext context, SeedExecutionMode mode);
}
