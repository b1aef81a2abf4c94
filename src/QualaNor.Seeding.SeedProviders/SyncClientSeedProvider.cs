using Bogus;
using Microsoft.AspNetCore.Http.Connections;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.SeedProviders.Abstractions;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Sync clients are random on each run unless the base faker fixes a seed.
/// </summary>
public class SyncClientSeedProvider : DbEntitySeedProvider<SyncClient>
{
  private const int SYNC_CLIENT_COUNT = 20;

  public override int GenerateCount => SYNC_CLIENT_COUNT;

  protected override Faker<SyncClient> CreateFaker()
  {
    return base.CreateFaker()
      // Machine name format: NOUN-XXXX
      .RuleFor(s => s.MachineName, f =>
      {
        // Spaces become hyphens so the name has no spaces.
        var noun = f.Hacker.Noun().Replace(" ", "-");
        var suffix = f.Random.AlphaNumeric(4).ToUpper();
        return $"{noun}-{suffix}";
      })
      // Application version
      .RuleFor(s => s.ApplicationVersion, f => f.System.Version().ToString())
      // EF Migration ID format: YYYYMMDDHHMMSS_MigrationName
      .RuleFor(s => s.EfMigrationId, f => $"{f.Date.Past(2):yyyyMMddHHmmss}_InitialCreate")
      // IsSyncAllowed - mostly true, occasionally disabled
      .RuleFor(s => s.IsSyncAllowed, f => f.Random.Bool(0.9f))
      // PendingClientChangesCount - small number for idle clients
      .RuleFor(s => s.PendingClientChangesCount, f => f.Random.Int(0, 50))
      // UnresolvedFailureCount - usually 0, occasionally some failures
      .RuleFor(s => s.UnresolvedFailureCount, f => f.Random.Int(0, 5))
      // LastHostChangeNo - simulate reasonable sequence number
      .RuleFor(s => s.LastHostChangeNo, f => f.Random.Bool(0.8f) ? f.Random.Long(1, 100000) : null)
      // TransportType - any transport except None
      .RuleFor(s => s.TransportType, f => f.PickRandomWithout(HttpTransportType.None))
      // FullSyncQueueStatus
      .RuleFor(s => s.FullSyncQueueStatus, f => f.PickRandom<FullSyncQueueStatus>())
      // Date properties - DateConnected in recent past (last 14 days)
      .RuleFor(s => s.DateConnected, f => f.Date.BetweenOffset(DateTimeOffset.UtcNow.AddDays(-14), DateTimeOffset.UtcNow.AddHours(-1)))
      // DateDisconnected - either null (still connected) or some time after DateConnected
      .RuleFor(s => s.DateDisconnected, (f, syncClient) =>
      {
        if (syncClient.DateConnected is null)
        {
          // Unreachable while DateConnected is always set by the rule above; it applies only if
          // that rule can yield null.
          return f.Random.Bool(0.5f) ? f.Date.PastOffset(1) : null; // Recently disconnected or has never connected
        }

        // 60% chance of still being connected (no DateDisconnected)
        return f.Random.Bool(0.4f) ? f.Date.BetweenOffset(syncClient.DateConnected.Value, DateTimeOffset.UtcNow) : null;
      });
  }
}
