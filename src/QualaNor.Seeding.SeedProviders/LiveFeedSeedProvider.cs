using Bogus;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Video;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Generates live feeds on the seeded media servers, each with its own enabled status.
/// </summary>
public class LiveFeedSeedProvider(IDbEntitySeedProvider<MediaServer> mediaServerSeedProvider)
    : DbEntitySeedProvider<LiveFeed>
{
    public override int GenerateCount => 4;

    protected override Faker<LiveFeed> CreateFaker()
    {
        // The media servers are read once; feeds are spread over them by index.
        var mediaServerIds = mediaServerSeedProvider.Generate().Select(m => m.ID).ToList();

        return base.CreateFaker()
                .RuleFor(l => l.Name, f => $"Camera {f.IndexFaker + 1}")
                .RuleFor(l => l.RtspEndpoint, f => $"rtsp://localhost:8554/camera{f.IndexFaker + 1}")
                .RuleFor(l => l.MediaServerId, f => mediaServerIds[f.IndexFaker % mediaServerIds.Count])
                .RuleFor(l => l.Status, f => new LiveFeedStatus { ID = f.Random.Guid(), IsEnabled = true })
                .RuleFor(l => l.StatusId, (f, l) => l.Status.ID);
    }
}
