/*
 * Builds a fixed catalogue of fifteen routine test definitions: five calibration, five maintenance
 * and five service entries. Each definition is linked to every radiation instrument sensor type
 * found at construction. Each entity ID is a SHA-256 hash of its code, and each link ID is a hash
 * of the definition ID and the sensor type ID. Because of this, every call to Generate produces
 * new objects that carry the same IDs. The constructor filters the sensor types once. Generate
 * then walks the Definitions array and attaches the same filtered list to every entity.
 */
using System.Security.Cryptography;
using System.Text;

using QualaNor.SensorTypes;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.OwnedTypes;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Seeding.SeedProviders.Abstractions;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Provides routine test definitions for QualaNor radiation detection instruments.
/// </summary>
public class RoutineTestDefinitionSeedProvider : DbEntitySeedProvider<RoutineTestDefinition>
{
	/// <summary>
	/// Matching ignores case, so a sensor type named "radeye" is included just as "RadEye" is. A
	/// name in this set is not enough on its own, because the constructor also requires telemetry
	/// support.
	/// </summary>
	private static readonly IReadOnlySet<string> RadiationInstrumentTypeNames =
		new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"ADR1500",
			"ARM1000",
			"AirSampler",
			"Ams4",
			"DMC",
			"EPD",
			"NeutronEPD",
			"PackEye",
			"RadEye",
			"RadFlash",
			"RadHalo",
			"Rpc1000",
			"SabreBPM",
			"WAM500"
		};

	/// <summary>
	/// Codes must be unique. Each code is hashed into the entity ID, and a dictionary keyed by Code
	/// would throw on a duplicate. Calibration and service entries carry both an interval and an
	/// early renewal period, while the maintenance entries leave both null.
	/// </summary>
	private static readonly RoutineTestSeedDefinition[] Definitions =
	[
		new(
			Code: "CAL-SRC-RESP",
			Name: "Reference Source Response Check",
			Description: "Verify detector response against a traceable check source and record the observed reading, source identity, and geometry.",
			DefinitionType: typeof(CalibrationDefinition),
			Interval: DateTimeInterval.FromMonths(12),
			EarlyRenewalPeriod: DateTimeInterval.FromMonths(1)),

		new(
			Code: "CAL-DOSE-RATE",
			Name: "Dose Rate and Energy Response Verification",
			Description: "Confirm dose-rate response at the required test points and verify that energy-dependent response remains within the approved tolerance.",
			DefinitionType: typeof(CalibrationDefinition),
			Interval: DateTimeInterval.FromMonths(12),
			EarlyRenewalPeriod: DateTimeInterval.FromMonths(1)),

		new(
			Code: "CAL-BACKGROUND",
			Name: "Background and Zero Response Check",
			Description: "Verify instrument background, zero response, and stability before applying a calibration source.",
			DefinitionType: typeof(CalibrationDefinition),
			Interval: DateTimeInterval.FromMonths(6),
			EarlyRenewalPeriod: DateTimeInterval.FromMonths(1)),

		new(
			Code: "CAL-ALARM-THRESHOLD",
			Name: "Alarm Threshold Verification",
			Description: "Verify configured dose-rate or count-rate alarm thresholds using a controlled radiation field and confirm the expected alarm response.",
			DefinitionType: typeof(CalibrationDefinition),
			Interval: DateTimeInterval.FromMonths(6),
			EarlyRenewalPeriod: DateTimeInterval.FromMonths(1)),

		new(
			Code: "CAL-COUNT-LINEARITY",
			Name: "Count Rate Linearity Check",
			Description: "Check detector count-rate linearity across the operating range and record any deviation from the approved response curve.",
			DefinitionType: typeof(CalibrationDefinition),
			Interval: DateTimeInterval.FromMonths(12),
			EarlyRenewalPeriod: DateTimeInterval.FromMonths(1)),

		new(
			Code: "MNT-ALARM",
			Name: "Sounder and Visual Alarm Test",
			Description: "Check the audible sounder, visual indicators, alarm acknowledgement, and alarm reset operation.",
			DefinitionType: typeof(MaintenanceDefinition),
			Interval: null,
			EarlyRenewalPeriod: null),

		new(
			Code: "MNT-BATTERY",
			Name: "Battery and Charger Health Check",
			Description: "Inspect battery condition, charger operation, charge level indication, and expected operating time.",
			DefinitionType: typeof(MaintenanceDefinition),
			Interval: null,
			EarlyRenewalPeriod: null),

		new(
			Code: "MNT-CONTAMINATION",
			Name: "Detector Window and Contamination Inspection",
			Description: "Inspect the detector window, probe face, and instrument surfaces for damage or removable contamination before use.",
			DefinitionType: typeof(MaintenanceDefinition),
			Interval: null,
			EarlyRenewalPeriod: null),

		new(
			Code: "MNT-ENCLOSURE",
			Name: "Connector, Cable and Enclosure Inspection",
			Description: "Inspect connectors, cables, seals, fasteners, and enclosure condition for wear, damage, or loss of environmental protection.",
			DefinitionType: typeof(MaintenanceDefinition),
			Interval: null,
			EarlyRenewalPeriod: null),

		new(
			Code: "MNT-SELF-TEST",
			Name: "Display, Controls and Self-Test Check",
			Description: "Verify display readability, controls, indicators, startup diagnostics, and the instrument self-test sequence.",
			DefinitionType: typeof(MaintenanceDefinition),
			Interval: null,
			EarlyRenewalPeriod: null),

		new(
			Code: "SRV-PREVENTIVE",
			Name: "Preventive Service and Firmware Inspection",
			Description: "Complete preventive service, inspect connectors and enclosure seals, and verify the installed firmware and configuration.",
			DefinitionType: typeof(ServiceDefinition),
			Interval: DateTimeInterval.FromMonths(24),
			EarlyRenewalPeriod: DateTimeInterval.FromMonths(2)),

		new(
			Code: "SRV-DETECTOR-MODULE",
			Name: "Detector Module Service and Functional Test",
			Description: "Service or replace the detector module as required, then complete a functional test and verify the instrument response.",
			DefinitionType: typeof(ServiceDefinition),
			Interval: DateTimeInterval.FromMonths(24),
			EarlyRenewalPeriod: DateTimeInterval.FromMonths(2)),

		new(
			Code: "SRV-CONFIG-BACKUP",
			Name: "Configuration Backup and Restore Check",
			Description: "Back up instrument configuration, verify the stored settings, and confirm that an approved restore can be completed.",
			DefinitionType: typeof(ServiceDefinition),
			Interval: DateTimeInterval.FromMonths(24),
			EarlyRenewalPeriod: DateTimeInterval.FromMonths(2)),

		new(
			Code: "SRV-REPAIR-ACCEPTANCE",
			Name: "Post-Repair Acceptance Test",
			Description: "After repair or component replacement, verify startup, communications, alarms, measurements, and return-to-service status.",
			DefinitionType: typeof(ServiceDefinition),
			Interval: DateTimeInterval.FromMonths(24),
			EarlyRenewalPeriod: DateTimeInterval.FromMonths(2)),

		new(
			Code: "SRV-CERTIFICATE-REVIEW",
			Name: "Calibration Certificate and Service History Review",
			Description: "Review calibration certificates, service history, outstanding defects, and configuration records before releasing the instrument for use.",
			DefinitionType: typeof(ServiceDefinition),
			Interval: DateTimeInterval.FromMonths(24),
			EarlyRenewalPeriod: DateTimeInterval.FromMonths(2))
	];

	/// <summary>
	/// This array is filled once in the constructor and shared by every Generate call. It is sorted
	/// by ID so the relationships are added in the same order on every run.
	/// </summary>
	private readonly SensorType[] radiationSensorTypes;

	/// <summary>
	/// Initializes routine-test seed data with the radiation instrument sensor
	/// types available from the sensor type accessor.
	/// </summary>
	public RoutineTestDefinitionSeedProvider(
		ISensorTypeAccessor sensorTypeAccessor)
	{
		// If no sensor type passes both filters, the array is empty. Definitions are still
		// generated, but with no asset type links.
		radiationSensorTypes = sensorTypeAccessor.SensorTypes
			.Where(sensorType =>
				sensorType.IsTelemetrySupported &&
				RadiationInstrumentTypeNames.Contains(sensorType.Name))
			.OrderBy(sensorType => sensorType.ID)
			.ToArray();
	}

	/// <inheritdoc />
	public override int GenerateCount => Definitions.Length;

	/// <inheritdoc />
	public override IEnumerable<RoutineTestDefinition> Generate()
	{
		// Each pass creates a fresh entity, so enumerating Generate twice yields distinct
		// instances with identical IDs and field values.
		foreach (RoutineTestSeedDefinition definition in Definitions)
		{
			// Any DefinitionType other than the calibration or maintenance type falls through to
			// ServiceDefinition, so a mistyped entry silently becomes a service definition.
			RoutineTestDefinition entity = definition.DefinitionType == typeof(CalibrationDefinition)
				? new CalibrationDefinition()
				: definition.DefinitionType == typeof(MaintenanceDefinition)
					? new MaintenanceDefinition()
					: new ServiceDefinition();

			// The ID depends only on the code. Renaming a code changes the ID, while editing the
			// name or description leaves it unchanged.
			entity.ID = CreateDeterministicId(definition.Code);
			entity.Name = definition.Name;
			entity.Code = definition.Code;
			entity.Description = definition.Description;
			entity.IsEnabled = true;
			entity.Interval = definition.Interval;
			entity.EarlyRenewalPeriod = definition.EarlyRenewalPeriod;

			// Only calibration definitions get a failure state. Its ID comes from
			// AssetStateSeedProvider's hash of the state name rather than from a lookup, so no
			// existence check happens here.
			if (entity is CalibrationDefinition)
			{
				entity.FailureStateId = AssetStateSeedProvider
					.CreateDeterministicId("Out of Calibration");
			}

			foreach (SensorType sensorType in radiationSensorTypes)
			{
				// Each link sets both the foreign key and the navigation back to the entity. Its
				// ID is hashed from the pair of IDs, so the same definition and sensor type always
				// produce the same link ID.
				entity.AssetTypes.Add(new AssetTypeRoutineTestDefinitionRelationship
				{
					ID = CreateDeterministicRelationshipId(
						entity.ID,
						sensorType.ID),
					AssetTypeId = sensorType.ID,
					RoutineTestDefinitionId = entity.ID,
					RoutineTestDefinition = entity
				});
			}

			// Entities are built lazily as the caller enumerates, so the constructor's sensor type
			// snapshot is what every entity receives.
			yield return entity;
		}
	}

	/// <summary>
	/// Creates a deterministic identifier from the seed template code.
	/// </summary>
	public static Guid CreateDeterministicId(string code)
	{
		// The class-name prefix keeps these inputs apart from other providers' hashes of the same
		// code. For example, "CAL-BACKGROUND" is hashed as
		// "RoutineTestDefinitionSeedProvider|CAL-BACKGROUND".
		string value = $"{nameof(
			RoutineTestDefinitionSeedProvider)}|{code}";

		byte[] hash = SHA256.HashData(
			Encoding.UTF8.GetBytes(value));

		// SHA-256 gives 32 bytes, and only the first 16 are copied, because that is exactly what
		// the Guid byte-array constructor takes.
		byte[] seedBytes = new byte[16];

		Array.Copy(
			hash,
			seedBytes,
			seedBytes.Length);

		return new Guid(seedBytes);
	}

	/// <summary>
	/// Creates a deterministic identifier for a default definition-to-asset-type
	/// relationship.
	/// </summary>
	private static Guid CreateDeterministicRelationshipId(
		Guid definitionId,
		Guid assetTypeId)
	{
		// The "relationship" segment keeps this input from colliding with a definition-code input.
		// The "D" format gives a fixed hyphenated form, so equal Guids always hash identically.
		string value =
			$"{nameof(RoutineTestDefinitionSeedProvider)}|relationship|{definitionId:D}|{assetTypeId:D}";

		byte[] hash = SHA256.HashData(
			Encoding.UTF8.GetBytes(value));

		var seedBytes = new byte[16];

		Array.Copy(
			hash,
			seedBytes,
			seedBytes.Length);

		return new Guid(seedBytes);
	}

	/// <summary>
	/// Describes one seeded routine test definition.
	/// </summary>
	private sealed record RoutineTestSeedDefinition(
		string Code,
		string Name,
		string Description,
		Type DefinitionType,
		DateTimeInterval? Interval,
		DateTimeInterval? EarlyRenewalPeriod);
}
