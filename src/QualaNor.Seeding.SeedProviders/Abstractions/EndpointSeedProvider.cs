using Bogus;
using QualaNor.Core.DbModels.Abstract;
using Endpoint = QualaNor.Core.DbModels.Abstract.Endpoint;

namespace QualaNor.Seeding.SeedProviders.Abstractions;

/// <summary>
/// Base seed provider for endpoints.
/// <para>
/// Subclasses only need to implement their entity-specific rules. The base class hooks
/// shared endpoint columns (e.g. <see cref="Endpoint.IsEnabled"/>) into the Faker, so
/// endpoints are enabled by default.
/// </para>
/// </summary>
/// <typeparam name="TEndpoint">Endpoint entity (extends <see cref="Core.DbModels.Abstract.Endpoint"/>).</typeparam>
public abstract class EndpointSeedProvider<TEndpoint> : DbEntitySeedProvider<TEndpoint>
        where TEndpoint : Endpoint
{
    /// <inheritdoc />
    protected override Faker<TEndpoint> CreateFaker()
    {
        // Chained after the base rules so the ID is still drawn first and the random sequence for
        // existing fields stays the same; a constant rule consumes no random values.
        return base.CreateFaker()
               .RuleFor(e => e.IsEnabled, (f, _) => true);
    }
}
