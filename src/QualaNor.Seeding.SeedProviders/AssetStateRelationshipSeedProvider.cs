/*
 * Builds the seed links between assets and asset states. Generate takes every sensor, cast to
 * Asset, and every asset from the injected providers. It keeps only the asset states whose
 * IsManaged is false. Each asset then gets two links: one to the first kept state and one to a
 * state picked in rotation from the rest. Link IDs are hashed from the asset and state IDs, so
 * reruns produce the same rows.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;
using System.Security.Cryptography;
using System.Text;

namespace QualaNor.Seeding.SeedProviders;

public class AssetStateRelationshipSeedProvider : DbEntitySeedProvider<AssetStateRelationship>
{
    /// <summary>
    /// GenerateCount uses this value, but Generate writes its two links per asset directly, so the
    /// two must be changed together.
    /// </summary>
    private const int RelationshipsPerAsset = 2;

    private readonly IDbEntitySeedProvider<Sensor> sensorSeedProvider;
    private readonly IDbEntitySeedProvider<Asset> assetSeedProvider;
    private readonly IDbEntitySeedProvider<AssetState> assetStateSeedProvider;

    public AssetStateRelationshipSeedProvider(
        IDbEntitySeedProvider<Sensor> sensorSeedProvider,
        IDbEntitySeedProvider<Asset> assetSeedProvider,
        IDbEntitySeedProvider<AssetState> assetStateSeedProvider)
    {
        ArgumentNullException.ThrowIfNull(sensorSeedProvider);
        ArgumentNullException.ThrowIfNull(assetSeedProvider);
        ArgumentNullException.ThrowIfNull(assetStateSeedProvider);

        this.sensorSeedProvider = sensorSeedProvider;
        this.assetSeedProvider = assetSeedProvider;
        this.assetStateSeedProvider = assetStateSeedProvider;
    }

    public override int GenerateCount => (sensorSeedProvider.GenerateCount + assetSeedProvider.GenerateCount) * RelationshipsPerAsset;

    public override IEnumerable<AssetStateRelationship> Generate()
    {
        // Sensors come first, so this order sets each asset's rotation index and therefore its
        // second state.
        var assets = sensorSeedProvider
            .Generate()
            .Cast<Asset>()
            .Concat(assetSeedProvider.Generate())
            .ToList();
        var states = assetStateSeedProvider
            .Generate()
            .Where(m => !m.IsManaged)
            .ToList();

        // With fewer than two states, states[0] would be missing or the modulo would divide by
        // zero. Generate has no yield, so this check runs when Generate is called rather than when
        // the result is enumerated.
        if (states.Count < 2)
            throw new InvalidOperationException("At least two asset states are required to seed asset-state relationships.");

        // The second index is always 1 or more, so an asset never gets the same state twice. With
        // 3 states, asset indexes 0, 1 and 2 pick states[1], states[2] and states[1].
        return assets.SelectMany(
            (asset, assetIndex) => new[]
            {
                CreateRelationship(asset.ID, states[0].ID),
                CreateRelationship(asset.ID, states[1 + assetIndex % (states.Count - 1)].ID)
            });
    }

    /// <summary>
    /// The ID is the first 16 bytes of a SHA-256 hash of the class name and both IDs, so the same
    /// pair always yields the same ID.
    /// </summary>
    private static AssetStateRelationship CreateRelationship(Guid assetId, Guid stateId)
    {
        var sourceValue = $"{nameof(AssetStateRelationshipSeedProvider)}|{assetId:D}|{stateId:D}";
        var hashBytes = SHA256.HashData(Encoding.UTF8.GetBytes(sourceValue));

        return new AssetStateRelationship
        {
            ID = new Guid(hashBytes.AsSpan(0, 16)),
            AssetId = assetId,
            StateId = stateId
        };
    }
}
