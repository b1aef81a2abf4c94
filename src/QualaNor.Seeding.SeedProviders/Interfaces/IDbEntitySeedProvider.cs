using System.Collections;

namespace QualaNor.Seeding.SeedProviders.Interfaces;

/// <summary>
/// Non-generic base interface providing control over when a seeding provider should be invoked during the application lifecycle.
/// </summary>
public interface IDbEntitySeedProvider
{
    /// <summary>
    /// Gets the execution mode that determines when this provider is invoked.
    /// </summary>
    SeedExecutionMode ExecutionMode { get; }

    /// <summary>
    /// Gets the number of seed entities this provider will generate.
    /// </summary>
    int GenerateCount { get; }

    /// <summary>
    /// Generates all seed entities as a non-generic enumerable.
    /// </summary>
    IEnumerable Generate();
}

/// <summary>
/// Generic typed interface for database entity seeding providers.
/// </summary>
/// <typeparam name="TEntity">The entity type being seeded.</typeparam>
public interface IDbEntitySeedProvider<out TEntity> : IDbEntitySeedProvider
    where TEntity : Observable.Models.DbEntity
{
    /// <summary>
    /// Generates entities of type <typeparamref name="TEntity"/>.
    /// </summary>
    new IEnumerable<TEntity> Generate();
}

/// <summary>
/// Defines whether a seed provider should execute during application startup or background work.
/// </summary>
public enum SeedExecutionMode
{
    /// <summary>
    /// Runs during application startup.
    /// </summary>
    Startup,

    /// <summary>
    /// Runs as background work.
    /// </summary>
    Background
}
