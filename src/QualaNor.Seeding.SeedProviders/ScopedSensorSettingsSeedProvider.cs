/*
 * Builds one ScopedSensorSettings row per alarm set for each seeded sensor type that has a
 * settings type, ordered by type ID so the rows come out in a stable order. Each row's ID and its
 * SensorSettingsId come from deterministic hashes of the type and alarm-set index, so
 * SensorSeedProvider can recompute the same IDs to link sensors to these rows.
 */
using System.Security.Cryptography;
using System.Text;

using Bogus;

using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.Seeding.Extensions;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.SensorTypes;

namespace QualaNor.Seeding.SeedProviders;

public class ScopedSensorSettingsSeedProvider : DbEntitySeedProvider<ScopedSensorSettings>
{
	private readonly SensorType[] sensorTypes;

	public ScopedSensorSettingsSeedProvider(ISensorTypeAccessor sensorTypeAccessor, ILicenseHelper? licenseHelper = null)
	{
		sensorTypes = sensorTypeAccessor.GetSeededSensorTypes(licenseHelper?.GetLicense())
			.Where(sensorType => sensorType.HasSettings && sensorType.SettingsType is not null)
			.OrderBy(sensorType => sensorType.ID)
			.ToArray();
	}

	/// <summary>
	/// One row per type and alarm set, matching the nested loops in Generate.
	/// </summary>
	public override int GenerateCount => sensorTypes.Length * SensorSettingsSeedProvider.AlarmSetCount;

	public override IEnumerable<ScopedSensorSettings> Generate()
	{
		foreach (SensorType sensorType in sensorTypes)
		{
			for (var alarmSetIndex = 0; alarmSetIndex < SensorSettingsSeedProvider.AlarmSetCount; alarmSetIndex++)
			{
				yield return new ScopedSensorSettings
				{
					ID = CreateDeterministicId(sensorType.ID, alarmSetIndex),
					SensorSettingsId = SensorSettingsSeedProvider.CreateDeterministicId(sensorType, alarmSetIndex)
				};
			}
		}
	}

	/// <summary>
	/// Same type ID and index always give the same Guid, because it is the first 16 bytes of the
	/// SHA-256 of a fixed-format key string.
	/// </summary>
	public static Guid CreateDeterministicId(Guid sensorTypeId, int alarmSetIndex)
	{
		var key = $"{nameof(ScopedSensorSettingsSeedProvider)}|{sensorTypeId:D}|{alarmSetIndex}";
		var hash = SHA256.HashData(Encoding.UTF8.GetBytes(key));
		var bytes = new byte[16];
		Array.Copy(hash, bytes, bytes.Length);
		return new Guid(bytes);
	}

	protected override Faker<ScopedSensorSettings> CreateFaker() => base.CreateFaker();
}
