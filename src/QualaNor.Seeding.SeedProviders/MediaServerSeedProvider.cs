using Bogus;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.SeedProviders.Abstractions;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Generates one local media server for the seeded live feeds.
/// </summary>
public class MediaServerSeedProvider : DbEntitySeedProvider<MediaServer>
{
    public override int GenerateCount => 1;

    protected override Faker<MediaServer> CreateFaker()
    {
        // ContentPort 8554 is the port the seeded live feed RTSP endpoints point at, so changing
        // one means changing the other.
        return base.CreateFaker()
                .RuleFor(m => m.Name, f => $"Media Server {f.IndexFaker + 1}")
                .RuleFor(m => m.MediaServerType, MediaServerType.MediaMTX)
                .RuleFor(m => m.Host, "localhost")
                .RuleFor(m => m.Port, 9997)
                .RuleFor(m => m.ContentPort, 8554);
    }
}
