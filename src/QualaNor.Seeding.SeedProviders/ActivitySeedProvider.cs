/*
 * Produces a fixed set of task records, twelve for each seeded sensor type, so that repeated
 * seeding runs yield the same data. The constructor fetches the sensor types once and sorts them
 * by ID. Generate then builds a separate seeded Bogus faker for each type, and that faker fills in
 * names, codes, dates, dose limits and optional settings. Each type's seed and name prefix are
 * derived from a SHA-256 hash of its ID. Because of this, one type's output depends only on its
 * own ID and its position in the sorted list.
 */
using Bogus;
using Bogus.DataSets;
using QualaNor.Core.Authentication;
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes;
using QualaNor.Seeding.Extensions;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.DataSets;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Generates deterministic task records for seeded sensor types.
/// </summary>
public class ActivitySeedProvider : DbEntitySeedProvider<Activity>
{
    private const int ACTIVITIES_PER_TYPE = 12;
    private readonly SensorType[] sensorTypes;

    /// <summary>
    /// Initializes a new instance of the <see cref="ActivitySeedProvider"/> class.
    /// </summary>
    /// <param name="sensorTypeAccessor">The sensor type accessor.</param>
    /// <param name="licenseHelper">The license helper.</param>
    public ActivitySeedProvider(ISensorTypeAccessor sensorTypeAccessor, ILicenseHelper? licenseHelper = null)
    {
        // Sorting by ID fixes each type's index, and Generate turns that index into activity
        // codes, so the order must not change between runs.
        sensorTypes = sensorTypeAccessor.GetSeededSensorTypes(licenseHelper?.GetLicense())
            .OrderBy(sensorType => sensorType.ID)
            .ToArray();
    }

    /// <inheritdoc />
    public override int GenerateCount => sensorTypes.Length * ACTIVITIES_PER_TYPE;

    /// <inheritdoc />
    public override IEnumerable<Activity> Generate()
    {
        List<Activity> activities = new(GenerateCount);

        foreach ((SensorType sensorType, int index) in sensorTypes.Select((sensorType, index) => (sensorType, index)))
        {
            // Codes are numbered in consecutive blocks. For example, index 2 gives a first ID of
            // 2*12+1 = 25, so that type's codes run from 25 to 36 without overlapping other types.
            int firstTaskId = index * ACTIVITIES_PER_TYPE + 1;
            activities.AddRange(CreateFaker(sensorType, firstTaskId).Generate(ACTIVITIES_PER_TYPE));
        }

        return activities;
    }

    /// <summary>
    /// Each call builds a new faker, so IndexFaker restarts at 0 for every sensor type and runs
    /// from 0 to 11 across its twelve records.
    /// </summary>
    private Faker<Activity> CreateFaker(SensorType sensorType, int firstTaskId)
    {
        Faker<Activity> faker = CreateFaker();
        // The seed depends only on the type's ID, so adding or reordering other types does not
        // change this type's random values.
        faker.UseSeed(CreateSeed(sensorType.ID));

        return faker
            .RuleFor(a => a.Name, f =>
                $"{CreateTaskContext(sensorType.ID)} - " + ActivityDataSet.GetName(f.IndexFaker))
            .RuleFor(a => a.ActivityCode, f =>
                (firstTaskId + f.IndexFaker).ToString(CultureInfo.InvariantCulture))
            .RuleFor(a => a.AssetTypeId, _ =>
                sensorType.ID)
            .RuleFor(a => a.IsEnabled, faker =>
                faker.Random.Bool(0.9f))
            .RuleFor(a => a.DoseProfileConfiguration, faker =>
                faker.PickRandom<DoseProfileConfiguration>())
            .RuleFor(a => a.StartDate, faker =>
                faker.Random.Bool(0.5f) ? faker.Date.PastOffset(2) : null)
            .RuleFor(a => a.EndDate, (faker, activity) =>
                activity.StartDate.HasValue && faker.Random.Bool(0.5f) ? faker.Date.FutureOffset(2) : null)
            .RuleFor(a => a.Hp10DoseLimit, faker =>
                faker.Random.Bool(0.4f) ? faker.Random.Double(0.1d, 50) : null)
            .RuleFor(a => a.Hp07DoseLimit, faker =>
                faker.Random.Bool(0.4f) ? faker.Random.Double(0.1d, 50) : null)
            .FinishWith((faker, activity) =>
            {
                if (sensorType.HasSettings)
                {
                    // If SettingsType does not derive from SensorSettings, the as cast leaves
                    // SensorSettings null.
                    activity.SensorSettings = Activator.CreateInstance(sensorType.SettingsType) as SensorSettings;
                }
            });
    }

    private static int CreateSeed(Guid sensorTypeId)
    {
        // The class-name prefix keeps this hash input different from the one in CreateTaskContext
        // for the same ID. The result is the first four hash bytes read as an Int32, which may be
        // negative.
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes($"{nameof(ActivitySeedProvider)}|{sensorTypeId:D}"));
        return BitConverter.ToInt32(hash, 0);
    }

    private static string CreateTaskContext(Guid sensorTypeId)
    {
        byte[] hash = SHA256.HashData(
            Encoding.UTF8.GetBytes($"{nameof(ActivitySeedProvider)}|TaskContext|{sensorTypeId:D}"));
        // hash[0] % 4 gives 0 to 3, so the quarter is 1 to 4; hash[1] % 20 gives 0 to 19, so the
        // level is 1 to 20. For example, a first byte of 7 gives 7 % 4 = 3, which yields Q4.
        int quarter = (hash[0] % 4) + 1;
        int level = (hash[1] % 20) + 1;

        return $"Q{quarter} 2026 Refit - Level {level}";
    }
}
