/*
 * Supplies a single HttpEndpoint seed record whose template, authentication type and auto-create
 * flag are copied by index from the static FEED_DATA array.
 */
namespace QualaNor.Seeding.SeedProviders;

using Core.DbModels.Endpoints;
using Abstractions;

public class HttpEndpointSeedProvider : EndpointSeedProvider<HttpEndpoint>
{
    /// <summary>
    /// These instances serve only as value holders for the faker rules. Adding an element raises
    /// GenerateCount by one.
    /// </summary>
    private static readonly HttpEndpoint[] FEED_DATA =
    [
        new()
        {
            Template = "SensorInterface",
            AuthenticationType = AuthenticationType.Token,
            IsAutoCreateSensorsEnabled = true,
        },
    ];

    /// <inheritdoc />
    public override int GenerateCount => FEED_DATA.Length;

    /// <inheritdoc />
    protected override Bogus.Faker<HttpEndpoint> CreateFaker()
    {
        // IndexFaker selects the FEED_DATA element, so each generated endpoint takes its values
        // from the element at its own position.
        return base.CreateFaker()
            .RuleFor(l => l.Template, (f, _) => FEED_DATA[f.IndexFaker].Template)
            .RuleFor(l => l.AuthenticationType, (f, _) => FEED_DATA[f.IndexFaker].AuthenticationType)
            .RuleFor(l => l.IsAutoCreateSensorsEnabled, (f, _) => FEED_DATA[f.IndexFaker].IsAutoCreateSensorsEnabled);
    }
}
