/*
 * Builds the starting asset inventory, which has two parts. Each radioactive source type gets
 * twenty-four sources, each tied to one or two nuclides. Each custom asset type gets between two
 * and five custom assets. Assets are handed out to facilities in round-robin order, and the same
 * asset counter runs through both kinds. All IDs come from SHA-256 hashes of fixed identity
 * strings, so every run gives the same IDs. The constructor works out the source types and
 * facility scopes once. Generate and GenerateCount ask the nuclide and custom asset type providers
 * for fresh data on each call and sort the custom types by name in the same way, which keeps the
 * counts and the per-type sizes consistent.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.RadioactiveSource;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;
using System.Security.Cryptography;
using System.Text;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Generates the initial asset inventory for seeded asset types.
/// </summary>
public class AssetSeedProvider : DbEntitySeedProvider<Asset>
{
    private static readonly DateTimeOffset ReferenceDate = new(2024, 1, 1, 0, 0, 0, TimeSpan.Zero);
    private const int SourcesPerType = 24;
    private readonly IDbEntitySeedProvider<Nuclide> nuclideSeedProvider;
    private readonly IDbEntitySeedProvider<CustomAssetType> customAssetTypeSeedProvider;
    private readonly RadioactiveSourceType[] radioactiveSourceTypes;
    private readonly FacilityScope[] facilities;

    /// <summary>
    /// Initializes a new instance of the <see cref="AssetSeedProvider"/> class.
    /// </summary>
    /// <param name="assetTypes">The seeded asset type definitions.</param>
    /// <param name="nuclideSeedProvider">The nuclide seed provider.</param>
    /// <param name="customAssetTypeSeedProvider">The custom asset type seed provider.</param>
    /// <param name="customerSeedProvider">The customer seed provider.</param>
    /// <param name="facilitySeedProvider">The facility seed provider.</param>
    public AssetSeedProvider(
        IEnumerable<AssetType> assetTypes,
        IDbEntitySeedProvider<Nuclide> nuclideSeedProvider,
        IDbEntitySeedProvider<CustomAssetType> customAssetTypeSeedProvider,
        IDbEntitySeedProvider<Customer> customerSeedProvider,
        IDbEntitySeedProvider<Facility> facilitySeedProvider)
    {
        ArgumentNullException.ThrowIfNull(assetTypes);
        ArgumentNullException.ThrowIfNull(nuclideSeedProvider);
        ArgumentNullException.ThrowIfNull(customAssetTypeSeedProvider);
        ArgumentNullException.ThrowIfNull(customerSeedProvider);
        ArgumentNullException.ThrowIfNull(facilitySeedProvider);

        this.nuclideSeedProvider = nuclideSeedProvider;
        this.customAssetTypeSeedProvider = customAssetTypeSeedProvider;
        radioactiveSourceTypes = assetTypes
            .OfType<RadioactiveSourceType>()
            .OrderBy(assetType => assetType.ID)
            .ToArray();
        // First throws if the customer provider yields nothing. This first customer's ID is only
        // used for facilities whose CustomerId is null.
        Guid customerId = customerSeedProvider.Generate().Select(customer => customer.ID).First();
        facilities = facilitySeedProvider.Generate()
            .Select(facility => new FacilityScope(facility.ID, facility.CustomerId ?? customerId))
            .ToArray();
    }

    /// <inheritdoc />
    public override int GenerateCount => radioactiveSourceTypes.Length * SourcesPerType
        + customAssetTypeSeedProvider.Generate()
            .OrderBy(assetType => assetType.Name)
            .Select((_, typeIndex) => GetCustomAssetCount(typeIndex))
            .Sum();

    /// <inheritdoc />
    public override IEnumerable<Asset> Generate()
    {
        List<Asset> assets = new(GenerateCount);
        Nuclide[] nuclides = nuclideSeedProvider.Generate().ToArray();
        CustomAssetType[] customAssetTypes = customAssetTypeSeedProvider.Generate()
            .OrderBy(assetType => assetType.Name)
            .ToArray();

        // These checks come before any indexing, because nuclides[... % nuclides.Length] and
        // facilities[... % facilities.Length] would fail on empty arrays.
        if (radioactiveSourceTypes.Length > 0 && nuclides.Length == 0)
        {
            throw new InvalidOperationException("At least one nuclide is required to seed radioactive sources.");
        }

        if (GenerateCount > 0 && facilities.Length == 0)
        {
            throw new InvalidOperationException("At least one facility is required to seed assets.");
        }

        // This index is shared by both loops, so the custom assets carry on the facility rotation
        // from where the radioactive sources stopped.
        int assetIndex = 0;

        for (int typeIndex = 0; typeIndex < radioactiveSourceTypes.Length; typeIndex++)
        {
            RadioactiveSourceType assetType = radioactiveSourceTypes[typeIndex];

            for (int sourceIndex = 0; sourceIndex < SourcesPerType; sourceIndex++)
            {
                FacilityScope scope = GetFacilityScope(assetIndex++);
                // The first four sources of every type use nuclides 0 to 3. The other twenty
                // sources take a separate block of twenty per type: type 0 uses 4 to 23, type 1
                // uses 24 to 43, and so on. For example, typeIndex 1 and sourceIndex 10 give 4 +
                // 20 + 6 = 30, which is then wrapped by the nuclide count.
                int nuclideIndex = sourceIndex < 4 ? sourceIndex : 4 + (typeIndex * 20) + (sourceIndex - 4);
                Nuclide nuclide = nuclides[nuclideIndex % nuclides.Length];
                // Only the final source (index 23) of the last radioactive type gets a second
                // nuclide. This happens only when a nuclide exists after the primary nuclide's
                // unwrapped index.
                Nuclide? secondaryNuclide = typeIndex == radioactiveSourceTypes.Length - 1 && sourceIndex == 23 && nuclides.Length > nuclideIndex + 1
                    ? nuclides[(nuclideIndex + 1) % nuclides.Length]
                    : null;

                assets.Add(CreateRadioactiveSource(assetType, sourceIndex, nuclide, secondaryNuclide, scope));
            }
        }

        for (int typeIndex = 0; typeIndex < customAssetTypes.Length; typeIndex++)
        {
            CustomAssetType assetType = customAssetTypes[typeIndex];
            int customAssetCount = GetCustomAssetCount(typeIndex);

            for (int customAssetIndex = 0; customAssetIndex < customAssetCount; customAssetIndex++)
            {
                FacilityScope scope = GetFacilityScope(assetIndex++);
                assets.Add(CreateCustomAsset(assetType, customAssetIndex, customAssetCount, scope));
            }
        }

        return assets;
    }

    /// <summary>
    /// The last asset of each custom type is created disabled. The serial number combines the first
    /// eight hex digits of the type ID in upper case with a two-digit position counted from 1.
    /// </summary>
    private static CustomAsset CreateCustomAsset(
        CustomAssetType assetType,
        int assetIndex,
        int assetCount,
        FacilityScope scope) => new()
        {
            ID = CreateDeterministicId(assetType.ID, assetIndex),
            AssetTypeId = assetType.ID,
            CustomerId = scope.CustomerId,
            FacilityId = scope.FacilityId,
            Name = $"{assetType.Name} {assetIndex + 1:D2}",
            SerialNo = $"CUSTOM-{assetType.ID.ToString("N")[..8].ToUpperInvariant()}-{assetIndex + 1:D2}",
            IsEnabled = assetIndex != assetCount - 1
        };

    private static int GetCustomAssetCount(int typeIndex)
    {
        // Cycles through 2, 3, 4, 5 according to the type's sorted position, so type 4 gets 2
        // assets again.
        return 2 + (typeIndex % 4);
    }

    private static RadioactiveSource CreateRadioactiveSource(
        RadioactiveSourceType assetType,
        int sourceIndex,
        Nuclide nuclide,
        Nuclide? secondaryNuclide,
        FacilityScope scope)
    {
        // Every value grows with sourceIndex. For example, sealed source index 2 was made three
        // years before the reference date, has a 7-year working life (so it expires four years
        // after the reference date), and starts at 3,000,000 activity. An unsealed source with the
        // same index starts at 30,000.
        DateTimeOffset manufactureDate = ReferenceDate.AddYears(-(sourceIndex + 1));
        int workingLifeYears = 5 + sourceIndex;
        int initialActivity = (assetType.IsSealed ? 1_000_000 : 10_000) * (sourceIndex + 1);
        RadioactiveSource source = new()
        {
            ID = CreateDeterministicId(assetType.ID, sourceIndex),
            AssetTypeId = assetType.ID,
            CustomerId = scope.CustomerId,
            FacilityId = scope.FacilityId,
            Name = $"{assetType.Name} {nuclide.Symbol} Source {sourceIndex + 1:D2}",
            SerialNo = $"SOURCE-{assetType.ID.ToString("N")[..8].ToUpperInvariant()}-{sourceIndex + 1:D2}",
            Form = (RadioactiveSourceForm)(sourceIndex % Enum.GetValues<RadioactiveSourceForm>().Length),
            WorkingLifeYears = workingLifeYears,
            ManufactureDate = manufactureDate,
            InitialActivityDate = manufactureDate.AddDays(30),
            BaseExpiryDate = manufactureDate.AddYears(workingLifeYears),
            IsHighActivitySealedSource = assetType.IsSealed ? sourceIndex % 2 == 0 : null,
            IsRegistrationRequired = sourceIndex % 2 == 0,
            RegistrationDetails = sourceIndex % 2 == 0 ? $"Registration record {sourceIndex + 1:D2}" : null,
            Owner = "QualaNor",
            IsEnabled = sourceIndex != 23
        };

        source.Nuclides.Add(new RadioactiveSourceNuclideRelationship
        {
            ID = CreateRelationshipId(source.ID, nuclide.ID),
            NuclideId = nuclide.ID,
            InitialActivity = initialActivity
        });

        if (secondaryNuclide is not null)
        {
            source.Nuclides.Add(new RadioactiveSourceNuclideRelationship
            {
                ID = CreateRelationshipId(source.ID, secondaryNuclide.ID),
                NuclideId = secondaryNuclide.ID,
                InitialActivity = initialActivity / 10
            });
        }

        return source;
    }

    private static Guid CreateRelationshipId(Guid sourceId, Guid nuclideId)
    {
        string identity = $"{nameof(AssetSeedProvider)}|source-nuclide|{sourceId:D}|{nuclideId:D}";
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(identity));

        // The first 16 bytes of the hash become the Guid. Including both IDs gives each source and
        // nuclide pair its own stable ID.
        return new Guid(hash.AsSpan(0, 16));
    }

    /// <summary>
    /// Used for both radioactive sources and custom assets. The type ID and the position within
    /// that type identify the asset.
    /// </summary>
    private static Guid CreateDeterministicId(Guid assetTypeId, int sourceIndex)
    {
        string identity = $"{nameof(AssetSeedProvider)}|{assetTypeId:D}|{sourceIndex}";
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(identity));

        return new Guid(hash.AsSpan(0, 16));
    }

    private FacilityScope GetFacilityScope(int assetIndex)
    {
        // Wraps the running asset index around the facility list. Generate has already made sure
        // the list is not empty.
        return facilities[assetIndex % facilities.Length];
    }

    /// <summary>
    /// Pairs a facility with the customer that owns it. The customer is the facility's own
    /// CustomerId, or the first seeded customer if that is null.
    /// </summary>
    private readonly record struct FacilityScope(Guid FacilityId, Guid CustomerId);
}
