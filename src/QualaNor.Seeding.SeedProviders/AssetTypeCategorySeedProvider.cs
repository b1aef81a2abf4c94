/*
 * Seeds five asset type categories. Each ID is hashed from a stable name, while the stored Name is
 * a shorter display label.
 */
using QualaNor.SensorTypes;
using QualaNor.Seeding.SeedProviders.Abstractions;
using System.Security.Cryptography;
using System.Text;

namespace QualaNor.Seeding.SeedProviders;

public class AssetTypeCategorySeedProvider : DbEntitySeedProvider<AssetTypeCategory>
{
    private static readonly IReadOnlyList<CategorySeedData> Categories =
    [
        new("Portable Radiation Instruments", "Portable Instruments"),
        new("Calibration and QA Equipment", "Calibration & QA"),
        new("Industrial Radiography Equipment", "Industrial Radiography"),
        new("Medical Physics Equipment", "Medical Physics"),
        new("Nuclear Plant RP Equipment", "Nuclear Plant RP")
    ];

    /// <summary>
    /// This must stay declared after Categories, because static initializers run in text order. It
    /// holds the display names, such as "Portable Instruments".
    /// </summary>
    public static IReadOnlyList<string> CategoryNames { get; } = Categories.Select(category => category.Name).ToArray();

    public override int GenerateCount => Categories.Count;

    public override IEnumerable<AssetTypeCategory> Generate()
    {
        return Categories.Select(category => new AssetTypeCategory
        {
            ID = CreateDeterministicId(category.StableName),
            Name = category.Name
        });
    }

    /// <summary>
    /// Accepts any string without checking it. To reproduce a seeded ID, pass the stable name, such
    /// as "Portable Radiation Instruments", not a value from CategoryNames.
    /// </summary>
    public static Guid CreateDeterministicId(string categoryName)
    {
        var sourceValue = $"{nameof(AssetTypeCategorySeedProvider)}|{categoryName}";
        var hashBytes = SHA256.HashData(Encoding.UTF8.GetBytes(sourceValue));

        return new Guid(hashBytes.AsSpan(0, 16));
    }

    private sealed record CategorySeedData(string StableName, string Name);
}
