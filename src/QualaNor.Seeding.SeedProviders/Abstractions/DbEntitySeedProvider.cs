using System.Runtime.CompilerServices;
using Bogus;
using QualaNor.DataIntegration.Converters;
using QualaNor.Observable.Models;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders.Abstractions;

/// <summary>
/// Base class providing Faker-based lazy generation for any <see cref="DbEntity"/> type.
/// <para>
/// Subclasses only need to implement <see cref="GenerateCount"/> — no override of
/// <see cref="Generate"/> is required. The base class handles the deterministic seed,
/// the enumerable return contract, and the shared generation rules (GUID assignment).
/// </para>
/// <para>
/// Entity-specific rules are layered on by each subclass by overriding <see cref="CreateFaker"/>
/// and chaining <c>RuleFor</c> calls onto the base faker.
/// </para>
/// </summary>
/// <typeparam name="TEntity">Database entity.</typeparam>
public abstract class DbEntitySeedProvider<TEntity> : IDbEntitySeedProvider<TEntity> where TEntity : DbEntity
{
    /// <inheritdoc />
    public abstract int GenerateCount { get; }

    /// <inheritdoc />
    /// <remarks>
    /// Defaults to <see cref="SeedExecutionMode.Background"/>. Override to change when the
    /// seed set runs.
    /// </remarks>
    public virtual SeedExecutionMode ExecutionMode => SeedExecutionMode.Background;

    /// <inheritdoc />
    public virtual IEnumerable<TEntity> Generate()
    {
        // GenerateLazy builds each entity only as it is enumerated, so enumerating twice gives a
        // second set with different values. Bogus takes the count as the number of items.
        return CreateFaker()
               .GenerateLazy(GenerateCount, null);
    }

    /// <summary>
    /// Explicit implementation for the non-generic interface, so callers that only know the entity
    /// type at run time can still enumerate the same sequence.
    /// </summary>
    System.Collections.IEnumerable IDbEntitySeedProvider.Generate()
    {
        return Generate();
    }

    /// <summary>
    /// Builds the Bogus faker for this entity type, seeded from the entity type's name.
    /// Subclasses extend the returned faker with their own rules.
    /// </summary>
    protected virtual Faker<TEntity> CreateFaker()
    {
        var entityType = typeof(TEntity);

        // Hashing the type name gives each entity type its own fixed seed, so runs repeat across
        // processes, where string.GetHashCode would vary.
        byte[] hashBytes = HashConverter.Sha256Convert(entityType.Name);

        // The first four bytes of the hash become the seed; renaming the type changes every
        // generated value.
        int seed = BitConverter.ToInt32(hashBytes, 0);

        // UseSeed must come before any rule draws values so the GUIDs and later subclass rules
        // share one repeatable random stream.
        return new Faker<TEntity>()
               .UseSeed(seed)
               .RuleFor(e => e.ID, faker => faker.Random.Guid());
    }
}
