/*
 * Seeds 36 fake sensors for each seeded sensor type, building each type's Faker with a seed hashed
 * from that type's ID. The constructor resolves the type IDs, the settings-capable types, the
 * facility/customer pairs and, if available, the vehicle, DMC and RadEye type IDs, and Generate
 * relies on all of them. ScopedSensorSettingsId values are recomputed with
 * ScopedSensorSettingsSeedProvider.CreateDeterministicId, so they match that provider's rows. When
 * two enabled DMC sensors and two enabled RadEye sensors exist, one extra vehicle sensor is
 * appended that references them.
 */
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;

using Bogus;

using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.Extensions;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Models;

namespace QualaNor.Seeding.SeedProviders;

public class SensorSeedProvider : DbEntitySeedProvider<Sensor>
{
	/// <summary>
	/// Split into three groups of 12 by the ScopedSensorSettingsId rule.
	/// </summary>
	private const int SENSORS_PER_TYPE = 36;

	/// <summary>
	/// GetSensorName uses only odd per-type indices 1 to 35, which map to 0 to 17, so each of these
	/// 18 names appears once per type.
	/// </summary>
	private static readonly string[] SensorNames =
	[
		"Pump 1 - Inlet", "Pump 1 - Outlet",
		"Pump 2 - Inlet", "Pump 2 - Outlet",
		"Primary Cooling Pump", "Backup Cooling Pump",
		"Process Transfer Pump", "Waste Sump Pump",
		"North Access Hatch", "South Access Hatch",
		"Equipment Hatch", "Fuel Transfer Hatch",
		"Ventilation Monitor", "Drain Sump Monitor",
		"Glovebox Monitor", "Process Area Monitor",
		"Waste Handling Monitor", "Site Boundary Monitor"
	];

	private readonly Guid[] sensorTypeIds;
	private readonly HashSet<Guid> settingsCapableSensorTypeIds;
	private readonly FacilityScope[] facilities;
	private readonly Guid? vehicleSensorTypeId;
	private readonly Guid? dmcSensorTypeId;
	private readonly Guid? radEyeSensorTypeId;
	private readonly int instrumentSensorCount;

	/// <summary>
	/// Builds its own customer and facility providers.
	/// </summary>
	public SensorSeedProvider(ISensorTypeAccessor sensorTypeAccessor)
		: this(sensorTypeAccessor, new CustomerSeedProvider(), new FacilitySeedProvider(new CustomerSeedProvider()))
	{
	}

	public SensorSeedProvider(
		ISensorTypeAccessor sensorTypeAccessor,
		IDbEntitySeedProvider<Customer> customerSeedProvider,
		IDbEntitySeedProvider<Facility> facilitySeedProvider,
		ILicenseHelper? licenseHelper = null)
	{
		var seededSensorTypes = sensorTypeAccessor.GetSeededSensorTypes(licenseHelper?.GetLicense())
			.OrderBy(sensorType => sensorType.ID)
			.ToArray();
		sensorTypeIds = seededSensorTypes.Select(sensorType => sensorType.ID).ToArray();
		instrumentSensorCount = sensorTypeIds.Length * SENSORS_PER_TYPE;

		SensorType? vehicleSensorType = sensorTypeAccessor.FindByName("EpVehicle");
		SensorType? dosemeterSensorType = sensorTypeAccessor.FindByName("DMC");
		SensorType? radEyeSensorType = sensorTypeAccessor.FindByName("RadEye");
		// The vehicle IDs are stored only if all three types exist and DMC and RadEye are among
		// the seeded types; the vehicle type itself need not be seeded.
		if (vehicleSensorType is not null &&
			dosemeterSensorType is not null &&
			radEyeSensorType is not null &&
			sensorTypeIds.Contains(dosemeterSensorType.ID) &&
			sensorTypeIds.Contains(radEyeSensorType.ID))
		{
			vehicleSensorTypeId = vehicleSensorType.ID;
			dmcSensorTypeId = dosemeterSensorType.ID;
			this.radEyeSensorTypeId = radEyeSensorType.ID;
		}

		settingsCapableSensorTypeIds = seededSensorTypes
			.Where(sensorType => sensorType.HasSettings && sensorType.SettingsType is not null)
			.Select(sensorType => sensorType.ID)
			.ToHashSet();

		// The first generated customer is the fallback for facilities without a CustomerId; First
		// throws if no customer is generated.
		Guid customerId = customerSeedProvider.Generate().Select(customer => customer.ID).First();
		facilities = facilitySeedProvider.Generate()
			.Select(facility => new FacilityScope(facility.ID, facility.CustomerId ?? customerId))
			.ToArray();
	}

	/// <summary>
	/// Adds one for the vehicle sensor when the constructor resolved the vehicle type IDs.
	/// </summary>
	public override int GenerateCount => instrumentSensorCount + (vehicleSensorTypeId.HasValue ? 1 : 0);

	public override IEnumerable<Sensor> Generate()
	{
		var sensors = new List<Sensor>(instrumentSensorCount);

		foreach (Guid sensorTypeId in sensorTypeIds)
		{
			// A fresh Faker per type, seeded from that type's ID, keeps each type's values
			// independent of the other types.
			sensors.AddRange(CreateFaker(sensorTypeId).Generate(SENSORS_PER_TYPE));
		}

		if (!vehicleSensorTypeId.HasValue || !dmcSensorTypeId.HasValue || !radEyeSensorTypeId.HasValue)
		{
			return sensors;
		}

		Guid vehicleSensorTypeIdValue = vehicleSensorTypeId.Value;
		Guid dosemeterSensorTypeIdValue = dmcSensorTypeId.Value;
		Guid radEyeSensorTypeIdValue = radEyeSensorTypeId.Value;

		// Ordering by ID before Take(2) makes the chosen pair independent of list order.
		Sensor[] dosemetersSensors = sensors
			.Where(sensor => sensor.AssetTypeId == dosemeterSensorTypeIdValue && sensor.IsEnabled)
			.OrderBy(sensor => sensor.ID)
			.Take(2)
			.ToArray();

		Sensor[] radEyeSensors = sensors
			.Where(sensor => sensor.AssetTypeId == radEyeSensorTypeIdValue && sensor.IsEnabled)
			.OrderBy(sensor => sensor.ID)
			.Take(2)
			.ToArray();

		// The vehicle needs two sensors of each kind; otherwise the list is returned without it.
		if (dosemetersSensors.Length < 2 || radEyeSensors.Length < 2)
		{
			return sensors;
		}

		// The vehicle inherits customer and facility from the first dosemeter.
		Sensor ownerSensor = dosemetersSensors[0];

		sensors.Add(new EpVehicleSensor
		{
			ID = CreateVehicleId(),
			Name = "VAN1",
			UniqueCode = "VAN1",
			SerialNo = "VAN1",
			AssetTypeId = vehicleSensorTypeIdValue,
			CustomerId = ownerSensor.CustomerId,
			FacilityId = ownerSensor.FacilityId,
			IsEnabled = true,
			IsStatic = false,
			OpenRadEyeId = radEyeSensors[0].ID,
			ClosedRadEyeId = radEyeSensors[1].ID,
			Person1DosemeterId = dosemetersSensors[0].ID,
			Person2DosemeterId = dosemetersSensors[1].ID
		});

		return sensors;
	}

	/// <summary>
	/// Uses the first type ID, or Guid.Empty when no types were seeded.
	/// </summary>
	protected override Faker<Sensor> CreateFaker() =>
		CreateFaker(sensorTypeIds.FirstOrDefault());

	private Faker<Sensor> CreateFaker(Guid sensorTypeId)
	{
		Faker<Sensor> faker = base.CreateFaker();
		faker.UseSeed(CreateSeed(sensorTypeId));

		return faker
			.RuleFor(s => s.Name, faker => GetSensorName(faker.IndexFaker))
			.RuleFor(s => s.SerialNo, faker => faker.Random.Number(100_000, 1_000_000_000).ToString())
			.RuleFor(s => s.UniqueCode, faker => faker.Random.Bool() ? faker.Random.AlphaNumeric(6).ToUpper() : null)
			.RuleFor(s => s.AssetTypeId, _ => sensorTypeId)
			.RuleFor(s => s.CustomerId, (faker, sensor) => GetFacilityScope(sensorTypeId).CustomerId)
			.RuleFor(s => s.FacilityId, (faker, sensor) => GetFacilityScope(sensorTypeId).FacilityId)
			// Group 1: first scoped settings (indices 0–11)
			// Group 2: second scoped settings (indices 12–23)
			// Group 3: no settings (indices 24–35), ScopedSensorSettingsId stays null
			.RuleFor(s => s.ScopedSensorSettingsId, (faker, sensor) =>
			{
				// Types without settings never get a scoped settings ID.
				if (!settingsCapableSensorTypeIds.Contains(sensor.AssetTypeId))
				{
					return null;
				}

				// IndexFaker counts sensors from this Faker, e.g. 13 gives alarm set 1 and 30
				// gives null.
				int typeIndex = faker.IndexFaker % SENSORS_PER_TYPE;
				return typeIndex switch
				{
					< 12 => ScopedSensorSettingsSeedProvider.CreateDeterministicId(sensor.AssetTypeId, 0),
					< 24 => ScopedSensorSettingsSeedProvider.CreateDeterministicId(sensor.AssetTypeId, 1),
					_ => null
				};
			})
			.RuleFor(s => s.IsEnabled, faker => faker.Random.Bool(0.9f))
			.RuleFor(s => s.IsStatic, faker => faker.Random.Bool(0.2f))
			.RuleFor(s => s.IdleTimeout, faker => TimeSpan.FromSeconds(faker.Random.Int(30, 300)))
			.RuleFor(s => s.CalibrationDueDate, faker =>
			{
				DateTime now = DateTime.UtcNow;
				// Draws below 0.3 (30%) give null; 0.3 to 0.4 give a date 12 to 24 months ago; 0.4
				// to 0.55 fall in the 30 days after the one-year mark; the rest fall between one
				// year ago plus a day and now.
				float draw = faker.Random.Float(0f, 1f);
				if (draw < 0.3f)
				{
					return null;
				}

				if (draw < 0.4f)
				{
					return faker.Date.Between(now.AddMonths(-24), now.AddMonths(-12).AddDays(-1));
				}

				if (draw < 0.55f)
				{
					return faker.Date.Between(now.AddMonths(-12), now.AddMonths(-12).AddDays(30));
				}

				return faker.Date.Between(now.AddMonths(-12).AddDays(1), now);
			})
			.RuleFor(s => s.OverrideCalibrationDueDate, (_, sensor) => sensor.CalibrationDueDate?.AddMonths(12))
			.FinishWith((faker, sensor) =>
			{
				// Only static sensors get a random GPS location.
				if (!sensor.IsStatic)
				{
					return;
				}

				sensor.StaticLocation = new GpsLocation(
					faker.Address.Latitude(),
					faker.Address.Longitude());
			});
	}

	private static string? GetSensorName(int sensorIndex)
	{
		// Even per-type indices get no name, e.g. index 5 gives nameIndex 2, "Pump 2 - Inlet".
		int typeIndex = sensorIndex % SENSORS_PER_TYPE;
		if (typeIndex % 2 == 0)
		{
			return null;
		}

		int nameIndex = (typeIndex / 2) % SensorNames.Length;
		string? name = SensorNames[nameIndex];
		return name;
	}

	/// <summary>
	/// Deterministic well-known ID for the seeded EP vehicle sensor, stable across seed runs.
	/// </summary>
	public static Guid CreateVehicleId()
	{
		// The first 16 bytes of the SHA-256 of a fixed string become the Guid.
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes($"{nameof(SensorSeedProvider)}|vehicle|VAN1"));
		return new Guid(hash.AsSpan(0, 16));
	}

	private static int CreateSeed(Guid sensorTypeId)
	{
		string key = $"{nameof(SensorSeedProvider)}|{sensorTypeId:D}";
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(key));
		// The first four hash bytes read as an Int32, which may be negative.
		return BitConverter.ToInt32(hash, 0);
	}

	private FacilityScope GetFacilityScope(Guid sensorTypeId)
	{
		string key = $"{nameof(SensorSeedProvider)}|facility|{sensorTypeId:D}";
		byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(key));
		// The first four hash bytes as an unsigned integer, modulo the facility count, pick the
		// facility.
		uint index = BitConverter.ToUInt32(hash, 0) % (uint)facilities.Length;
		return facilities[index];
	}

	/// <summary>
	/// Pairs a facility with its resolved customer, which may be the fallback customer.
	/// </summary>
	private readonly record struct FacilityScope(Guid FacilityId, Guid CustomerId);
}
