/*
 * Seeds TCP endpoints from a fixed table, one per entry, copying the port, provider name and
 * sensor type by the faker's index.
 */
using Bogus;
using JetBrains.Annotations;
using QualaNor.Core.DbModels.Endpoints;
using QualaNor.Seeding.SeedProviders.Abstractions;

namespace QualaNor.Seeding.SeedProviders;

[UsedImplicitly]
public class TcpEndpointSeedProvider : EndpointSeedProvider<TcpEndpoint>
{
   private static readonly TcpEndpoint[] FEED_DATA =
   [
      new TcpEndpoint
      {
         Port = 8081,
         ProviderName = "RadHaloBinary",
         SensorType = "RadHalo"
      }
   ];

   /// <summary>
   /// Ties the number generated to the table size so IndexFaker stays inside it, and a new endpoint
   /// needs only a new table entry.
   /// </summary>
   public override int GenerateCount => FEED_DATA.Length;

   protected override Faker<TcpEndpoint> CreateFaker()
   {
      return base.CreateFaker()
         .RuleFor(l => l.Port, (f, _) => FEED_DATA[f.IndexFaker].Port)
         .RuleFor(l => l.ProviderName, (f, _) => FEED_DATA[f.IndexFaker].ProviderName)
         .RuleFor(l => l.SensorType, (f, _) => FEED_DATA[f.IndexFaker].SensorType);
   }
}
