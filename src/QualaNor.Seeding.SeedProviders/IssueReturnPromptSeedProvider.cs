/*
 * Builds seed IssueReturnPrompt records: one general activity prompt, plus one asset-type prompt
 * for each fixed seed entry whose asset type name matches a supplied AssetType. Each ID is derived
 * by hashing a stable code, so repeated seeding yields the same IDs. Matching of names to asset
 * types is done by FindAssetType, which both GenerateCount and Generate call, so the two agree.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.SensorTypes;
using QualaNor.Seeding.SeedProviders.Abstractions;
using System.Security.Cryptography;
using System.Text;

namespace QualaNor.Seeding.SeedProviders;

public class IssueReturnPromptSeedProvider : DbEntitySeedProvider<IssueReturnPrompt>
{
    /// <summary>
    /// Sorted by ID in the constructor, so when several asset types share a name, the one with the
    /// lowest ID is matched.
    /// </summary>
    private readonly AssetType[] _assetTypes;
    private static readonly IReadOnlyList<AssetTypePromptSeedData> AssetTypePrompts =
    [
        new("EPD", "EPD Wear Position", "Confirm the EPD is clipped to the designated upper-torso position, display is visible, and the alarm speaker is unobstructed.", IssueReturnPromptConfiguration.Both),
        new("NeutronEPD", "Neutron EPD Detector Check", "Confirm the neutron detector assembly is fitted, secure, and free from damage before issue and after return.", IssueReturnPromptConfiguration.Both),
        new("RadFlash", "RadFlash Probe and Source Check", "Confirm the probe window is intact and the instrument has passed its required operational source or response check.", IssueReturnPromptConfiguration.Both),
        new("SabreBPM", "SabreBPM Pump Connection Check", "Confirm the inlet and outlet connections, sample line, filter assembly, and pump status are ready for use.", IssueReturnPromptConfiguration.Both),
        new("Portable Air Sampling Pump", "Air Sampler Flow and Filter Check", "Record the expected flow setting and confirm the filter holder is fitted, labelled, and ready for the planned sample.", IssueReturnPromptConfiguration.Issue),
        new("Whole Body Contamination Monitor", "Contamination Monitor Return Survey", "Confirm the monitor completed its return survey and that any alarm, failed detector, or contamination indication was reported.", IssueReturnPromptConfiguration.Return),
        new("Survey Meter Calibrator", "Calibrator Source and Interlock Check", "Confirm the source identity, source position, shutter or interlock status, and required calibration check records are complete.", IssueReturnPromptConfiguration.Both),
        new("Source Change Container", "Source Container Security Check", "Confirm the source container is correctly locked, labelled, surveyed, and accompanied by the required transport documentation.", IssueReturnPromptConfiguration.Both)
    ];

    public IssueReturnPromptSeedProvider(IEnumerable<AssetType> assetTypes)
    {
        ArgumentNullException.ThrowIfNull(assetTypes);
        // Materialised once, so later lookups never re-enumerate the caller's sequence.
        _assetTypes = assetTypes.OrderBy(assetType => assetType.ID).ToArray();
    }

    /// <summary>
    /// Counts the general prompt plus each seed entry whose asset type exists. For example, if only
    /// "EPD" and "RadFlash" are found, this gives 1 + 2 = 3.
    /// </summary>
    public override int GenerateCount => 1 + AssetTypePrompts.Count(prompt => FindAssetType(prompt.AssetTypeName) is not null);

    public override IEnumerable<IssueReturnPrompt> Generate()
    {
        // The general prompt is always yielded, even when no asset types are supplied.
        yield return
            new ActivityIssueReturnPrompt
            {
                ID = CreateDeterministicId("GENERAL-ELECTRONIC-ISSUE"),
                Name = "Radiological Instrument Issue Briefing",
                Text = "Confirm the instrument is assigned to the correct worker and survey task, and report any damage, contamination, or abnormal indication before leaving the issue point.",
                IsShownToAllElectronicIssue = true,
                IsRwpFileShown = false
            };

        foreach (var prompt in AssetTypePrompts)
        {
            var assetType = FindAssetType(prompt.AssetTypeName);
            // Entries with no matching asset type are skipped silently rather than failing.
            if (assetType is not null)
            {
                yield return
                    new AssetTypeIssueReturnPrompt
                    {
                        ID = CreateDeterministicId(prompt.Code),
                        Name = prompt.Name,
                        Text = prompt.Text,
                        AssetTypeId = assetType.ID,
                        IssueReturnPromptConfiguration = prompt.Configuration
                    };
            }
        }
    }

    /// <summary>
    /// Builds the hash input as the provider's class name, a bar, then the code. For example,
    /// "EPD|EPD Wear Position" hashes as "IssueReturnPromptSeedProvider|EPD|EPD Wear Position". The
    /// same code always gives the same Guid, and different codes give different ones unless the
    /// hashes collide.
    /// </summary>
    public static Guid CreateDeterministicId(string code)
    {
        var input = $"{nameof(IssueReturnPromptSeedProvider)}|{code}";
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(input));
        // Uses only the first 16 of the 32 SHA-256 bytes, since a Guid holds 16.
        return new Guid(hash.AsSpan(0, 16));
    }

    /// <summary>
    /// The match ignores case, so a name stored as "epd" still matches "EPD".
    /// </summary>
    private AssetType? FindAssetType(string name) =>
        _assetTypes.FirstOrDefault(assetType => string.Equals(assetType.Name, name, StringComparison.OrdinalIgnoreCase));

    private sealed record AssetTypePromptSeedData(
        string AssetTypeName,
        string Name,
        string Text,
        IssueReturnPromptConfiguration Configuration)
    {
        /// <summary>
        /// Joins the asset type name and prompt name, so two prompts for one asset type still get
        /// distinct IDs.
        /// </summary>
        public string Code => $"{AssetTypeName}|{Name}";
    }
}
