/*
 * Turns a fixed table of 25 radiation-instrument types in five categories into custom asset type
 * records. Category names are resolved to IDs through a lookup built from the category provider
 * when this provider is constructed. Each type's ID is a hash of its name, so the same table
 * always yields the same keys. Every type gets the same settings: not calibration dependent, not a
 * probe, probes never required and no grouped issue.
 */
using QualaNor.Observable.Models;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;
using QualaNor.SensorTypes;
using System.Security.Cryptography;
using System.Text;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Provides deterministic custom asset type seed records.
/// </summary>
/// <param name="categorySeedProvider">Category seed provider used to resolve seeded category identifiers.</param>
public class CustomAssetTypeSeedProvider(
	IDbEntitySeedProvider<AssetTypeCategory> categorySeedProvider)
	: DbEntitySeedProvider<CustomAssetType>
{
	/// <summary>
	/// Name feeds the hashed ID, so renaming an entry changes its ID and two entries with one name
	/// would share an ID; DisplayName differs from Name only for the alpha/beta meter.
	/// </summary>
	private static readonly IReadOnlyList<AssetTypeSeedData> AssetTypes =
	[
		new("Portable Instruments", "Ion Chamber Survey Meter", "Ion Chamber Survey Meter"),
		new("Portable Instruments", "GM Contamination Survey Meter", "GM Contamination Survey Meter"),
		new("Portable Instruments", "Neutron Rem Meter", "Neutron Rem Meter"),
		new("Portable Instruments", "Alpha-Beta Scintillation Meter", "Alpha/Beta Scintillation Meter"),
		new("Portable Instruments", "Portable Radionuclide Identifier", "Portable Radionuclide Identifier"),

		new("Calibration & QA", "Survey Meter Calibrator", "Survey Meter Calibrator"),
		new("Calibration & QA", "Electrometer and Ion Chamber Kit", "Electrometer and Ion Chamber Kit"),
		new("Calibration & QA", "Contamination Monitor", "Contamination Monitor"),
		new("Calibration & QA", "Diagnostic Imaging QA Phantom", "Diagnostic Imaging QA Phantom"),
		new("Calibration & QA", "Reference Dosimetry System", "Reference Dosimetry System"),

		new("Industrial Radiography", "Gamma Radiography Projector", "Gamma Radiography Projector"),
		new("Industrial Radiography", "X-Ray Pipeline Crawler", "X-Ray Pipeline Crawler"),
		new("Industrial Radiography", "Radiography Guide Tube", "Radiography Guide Tube"),
		new("Industrial Radiography", "Radiography Collimator", "Radiography Collimator"),
		new("Industrial Radiography", "Source Change Container", "Source Change Container"),

		new("Medical Physics", "Brachytherapy Afterloader", "Brachytherapy Afterloader"),
		new("Medical Physics", "Nuclear Medicine Dose Calibrator", "Nuclear Medicine Dose Calibrator"),
		new("Medical Physics", "Thyroid Uptake System", "Thyroid Uptake System"),
		new("Medical Physics", "Diagnostic X-Ray Generator", "Diagnostic X-Ray Generator"),
		new("Medical Physics", "Linear Accelerator QA Device", "Linear Accelerator QA Device"),

		new("Nuclear Plant RP", "Whole Body Contamination Monitor", "Whole Body Contamination Monitor"),
		new("Nuclear Plant RP", "Personnel Contamination Portal", "Personnel Contamination Portal"),
		new("Nuclear Plant RP", "Continuous Air Monitor", "Continuous Air Monitor"),
		new("Nuclear Plant RP", "Portable Air Sampling Pump", "Portable Air Sampling Pump"),
		new("Nuclear Plant RP", "Area Radiation Monitor", "Area Radiation Monitor")
	];

	/// <summary>
	/// ToDictionary throws if two seeded categories share a name, and Generate throws on the first
	/// CategoryName in AssetTypes that does not exactly match a seeded category name.
	/// </summary>
	private readonly IReadOnlyDictionary<string, Guid> categoryIds = categorySeedProvider.Generate()
		.ToDictionary(category => category.Name, category => category.ID);

	/// <inheritdoc />
	public override int GenerateCount => AssetTypes.Count;

	/// <inheritdoc />
	public override IEnumerable<CustomAssetType> Generate()
		=> AssetTypes.Select(assetType => new CustomAssetType
		{
			ID = CreateDeterministicId(assetType.Name),
			Name = assetType.Name,
			DisplayName = assetType.DisplayName,
			CategoryId = categoryIds[assetType.CategoryName],
			IsCalibrationDependant = false,
			IsProbe = false,
			ProbeRequirement = ProbeRequirement.Never,
			SupportsGroupedIssue = false
		});

	private static Guid CreateDeterministicId(string assetTypeName)
	{
		// The class-name prefix keeps these IDs distinct from other providers that hash the same
		// text; the first 16 bytes of the SHA-256 digest form the Guid.
		string source = $"{nameof(CustomAssetTypeSeedProvider)}|{assetTypeName}";
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(source));

		return new Guid(hash.AsSpan()[..16]);
	}

	private sealed record AssetTypeSeedData(string CategoryName, string Name, string DisplayName);
}
