/*
 * Supplies a fixed list of eight asset states as seed rows. Each row's ID is hashed from the
 * state's position in Data. Generate maps every entry to an AssetState. The public name lookup
 * lets other code get a state's ID without generating the rows.
 */
using QualaNor.Core.DbModels;
using QualaNor.Seeding.SeedProviders.Abstractions;
using System.Security.Cryptography;
using System.Text;

namespace QualaNor.Seeding.SeedProviders;

public class AssetStateSeedProvider : DbEntitySeedProvider<AssetState>
{
    /// <summary>
    /// The positional booleans are, in order, PreventsUse, IsDefault, IsIssuedState,
    /// IsDisabledState and IsDetachedState. IDs depend on each entry's index, so inserting or
    /// reordering entries changes the ID of every entry that moves, while appending keeps existing
    /// IDs.
    /// </summary>
    private static readonly AssetStateSeedData[] Data =
    [
        new("Available", "Asset is available for use.", false, true, false, false, false),
        new("Issued", "Asset is currently issued.", false, false, true, false, false),
        new("Disabled", "Asset has been disabled.", false, false, false, true, false),
        new("Detached", "Asset is detached from its required probe.", false, false, false, false, true),
        new("Out of Calibration", "Asset has failed calibration or routine testing.", true, false, false, false, false),
        new("Scrapped", "Asset is no longer available for use.", true, false, false, false, false),
        new("Configured", "Asset has been configured.", false, false, false, false, false),
        new("Faulty", "Asset has been reported as faulty.", true, false, false, false, false)
    ];

    public override int GenerateCount => Data.Length;

    public override IEnumerable<AssetState> Generate()
    {
        return Data.Select((data, index) => new AssetState
        {
            ID = CreateDeterministicId(index),
            Name = data.Name,
            Description = data.Description,
            PreventsUse = data.PreventsUse,
            IsDefault = data.IsDefault,
            IsIssuedState = data.IsIssuedState,
            IsDisabledState = data.IsDisabledState,
            IsDetachedState = data.IsDetachedState
        });
    }

    /// <summary>
    /// Matching is ordinal and case-sensitive: "Issued" finds index 1, and "issued" throws
    /// ArgumentException.
    /// </summary>
    public static Guid CreateDeterministicId(string stateName)
    {
        var index = Array.FindIndex(Data, state => string.Equals(state.Name, stateName, StringComparison.Ordinal));

        if (index < 0)
            throw new ArgumentException($"Unknown asset state '{stateName}'.", nameof(stateName));

        return CreateDeterministicId(index);
    }

    /// <summary>
    /// The same index always gives the same ID: the first 16 bytes of a SHA-256 hash of the class
    /// name and the index.
    /// </summary>
    private static Guid CreateDeterministicId(int index)
    {
        var sourceValue = $"{nameof(AssetStateSeedProvider)}|{index}";
        var hashBytes = SHA256.HashData(Encoding.UTF8.GetBytes(sourceValue));

        return new Guid(hashBytes.AsSpan(0, 16));
    }

    private sealed record AssetStateSeedData(
        string Name,
        string Description,
        bool PreventsUse,
        bool IsDefault,
        bool IsIssuedState,
        bool IsDisabledState,
        bool IsDetachedState);
}
