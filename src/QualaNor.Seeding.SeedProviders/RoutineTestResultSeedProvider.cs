/*
 * Builds a fixed routine-test history for every seeded asset and sensor, deriving each result's
 * definition, time, user and ID from loop indices and a hash, so the same dependency output always
 * yields the same rows. The constructor pulls assets, definitions and users from their seed
 * providers once and sorts each by a stable key. Generate then walks the assets in that order,
 * visits the calibration, maintenance and service definitions in turn, and has CreateResult build
 * and fill each result. Only the constructor writes the arrays, so Generate can be enumerated
 * repeatedly with identical output.
 */
using System.Security.Cryptography;
using System.Text;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.RoutineTesting;
using QualaNor.Core.DbModels.RoutineTesting.Abstractions;
using QualaNor.Observable.Models;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;

namespace QualaNor.Seeding.SeedProviders;

/// <summary>
/// Generates deterministic routine-test history for every seeded asset.
/// Each asset receives at least two calibration, two maintenance, and two service results.
/// Multiple definitions per category are cycled so demo screens have a little variety as well as history.
/// </summary>
public class RoutineTestResultSeedProvider : DbEntitySeedProvider<RoutineTestResult>
{
    /// <summary>
    /// Fixed anchor for all timestamps; because the current clock is not used, seeded times stay
    /// the same between runs.
    /// </summary>
    private static readonly DateTimeOffset HistoryReferenceDate = new(2026, 3, 15, 9, 0, 0, TimeSpan.Zero);

    /// <summary>
    /// History entries per category per asset; GenerateCount multiplies it by the three categories,
    /// so changing it changes both the count and the loop in Generate.
    /// </summary>
    private const int ResultsPerCategory = 2;

    private readonly Asset[] assets;
    private readonly RoutineTestDefinition[] calibrationDefinitions;
    private readonly RoutineTestDefinition[] maintenanceDefinitions;
    private readonly RoutineTestDefinition[] serviceDefinitions;
    private readonly Guid[] userIds;

    public RoutineTestResultSeedProvider(
        IDbEntitySeedProvider<Asset> assetSeedProvider,
        IDbEntitySeedProvider<Sensor> sensorSeedProvider,
        IDbEntitySeedProvider<RoutineTestDefinition> routineTestDefinitionSeedProvider,
        IDbEntitySeedProvider<User> userSeedProvider)
    {
        ArgumentNullException.ThrowIfNull(assetSeedProvider);
        ArgumentNullException.ThrowIfNull(sensorSeedProvider);
        ArgumentNullException.ThrowIfNull(routineTestDefinitionSeedProvider);
        ArgumentNullException.ThrowIfNull(userSeedProvider);

        // Sensors are assets, but several seed providers generate assets and sensors separately.
        // De-duplicate by ID so routine results are created once per physical/logical asset.
        assets = assetSeedProvider.Generate()
            .Concat(sensorSeedProvider.Generate().Cast<Asset>())
            .DistinctBy(static asset => asset.ID)
            .OrderBy(static asset => asset.ID)
            .ToArray();

        // Definitions carry frequency/interval metadata. Keep calibration, maintenance, and service
        // separated so each category has a distinct history sample.
        var definitions = routineTestDefinitionSeedProvider.Generate().ToArray();
        // Each category is ordered by Code so the modulo pick in Generate selects the same
        // definition for a given asset and history index on every run; the Cast only widens the
        // element type to fit the shared field type.
        calibrationDefinitions = definitions.OfType<CalibrationDefinition>().OrderBy(static definition => definition.Code).Cast<RoutineTestDefinition>().ToArray();
        maintenanceDefinitions = definitions.OfType<MaintenanceDefinition>().OrderBy(static definition => definition.Code).Cast<RoutineTestDefinition>().ToArray();
        serviceDefinitions = definitions.OfType<ServiceDefinition>().OrderBy(static definition => definition.Code).Cast<RoutineTestDefinition>().ToArray();

        // Sorting keeps the user rotation in CreateResult stable across runs; an empty list is
        // allowed and leaves UserId null.
        userIds = userSeedProvider.Generate()
            .Select(static user => user.ID)
            .OrderBy(static id => id)
            .ToArray();

        // Generate divides by each category's length when picking a definition, so an empty
        // category would fail there; checking here fails at construction with a clear message.
        if (calibrationDefinitions.Length == 0 || maintenanceDefinitions.Length == 0 || serviceDefinitions.Length == 0)
        {
            throw new InvalidOperationException("Calibration, maintenance, and service routine-test definitions are required before results can be seeded.");
        }
    }

    /// <inheritdoc />
    public override int GenerateCount => assets.Length * ResultsPerCategory * 3;

    /// <inheritdoc />
    public override IEnumerable<RoutineTestResult> Generate()
    {
        for (var assetIndex = 0; assetIndex < assets.Length; assetIndex++)
        {
            var asset = assets[assetIndex];

            var categoryDefinitions = new[]
            {
                calibrationDefinitions,
                maintenanceDefinitions,
                serviceDefinitions
            };

            foreach (var definitions in categoryDefinitions)
            {
                for (var historyIndex = 0; historyIndex < ResultsPerCategory; historyIndex++)
                {
                    // Rotates through the category's definitions, offset per asset: with two
                    // calibration definitions, asset 3 takes (3 + 0) % 2 = 1 at history 0 and (3 +
                    // 1) % 2 = 0, the first by Code, at history 1.
                    var definition = definitions[(assetIndex + historyIndex) % definitions.Length];
                    // Each history step goes six months further back, assets spread over up to 22
                    // extra days back, and minutes vary within the hour; for asset 3 at history 1
                    // this is six months and three days before the anchor, at (21 + 1) % 60 = 22
                    // minutes past nine.
                    var timestamp = HistoryReferenceDate.AddMonths(-(historyIndex * 6)).AddDays(-(assetIndex % 23)).AddMinutes((assetIndex * 7 + historyIndex) % 60);

                    yield return CreateResult(asset, definition, timestamp, assetIndex, historyIndex);
                }
            }
        }
    }

    private RoutineTestResult CreateResult(Asset asset, RoutineTestDefinition definition, DateTimeOffset timestamp, int assetIndex, int historyIndex)
    {
        // The result's concrete type follows the definition's category; any other definition
        // subtype throws here.
        var result = definition switch
        {
            CalibrationDefinition => (RoutineTestResult)new CalibrationResult(),
            MaintenanceDefinition => new MaintenanceResult(),
            ServiceDefinition => new ServiceResult(),
            _ => throw new InvalidOperationException($"Unsupported routine-test definition type '{definition.GetType().Name}'.")
        };

        // The history index is part of the hash, so when a category has only one definition its
        // two results still get distinct IDs.
        result.ID = CreateDeterministicId(asset.ID, definition.ID, historyIndex);
        result.Timestamp = timestamp;
        result.State = RoutineTestResultState.Passed;
        result.RoutineTestDefinitionId = definition.ID;
        result.AssetId = asset.ID;
        // Definitions without an interval give results with no expiry.
        result.ExpiryDate = definition.Interval is not null ? timestamp.AddInterval(definition.Interval) : null;
        // Uses the same offset as the definition pick, so the user rotates per asset and history
        // step.
        result.UserId = userIds.Length == 0 ? null : userIds[(assetIndex + historyIndex) % userIds.Length];

        return result;
    }

    private static Guid CreateDeterministicId(Guid assetId, Guid definitionId, int historyIndex)
    {
        // Joins the provider name, both IDs in fixed D format and the history index, so equal
        // inputs always hash to the same GUID.
        var value = $"{nameof(RoutineTestResultSeedProvider)}|{assetId:D}|{definitionId:D}|{historyIndex}";
        var hash = SHA256.HashData(Encoding.UTF8.GetBytes(value));

        // Keeps the first 16 of the 32 SHA-256 bytes as the GUID and drops the rest.
        return new Guid(hash.AsSpan(0, 16));
    }
}
