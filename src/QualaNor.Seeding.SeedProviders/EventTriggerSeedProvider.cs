/*
 * Seeds event triggers deterministically: each telemetry-capable sensor type that has at least one
 * seeded sensor gets one representative sensor and three trigger definitions, which become
 * threshold or idle triggers. The constructor caches the sensor types. BuildTriggerDefinitions
 * pairs each type with its lowest-ID sensor and picks up to two double-valued measurement
 * properties. Generate then maps each definition to an entity. IDs are SHA-256 hashes of the type
 * ID and trigger name, and criterion dates use one fixed instant, so repeated runs produce
 * identical rows while names stay the same.
 */
using Bogus;
using Microsoft.Extensions.Logging;
using QualaNor.Core.Authentication;
using QualaNor.Core.Classes.Enums;
using QualaNor.Core.DbModels;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.DbModels.EventTriggers;
using QualaNor.SensorTypes;
using QualaNor.Seeding.Extensions;
using QualaNor.Seeding.SeedProviders.Abstractions;
using QualaNor.Seeding.SeedProviders.Interfaces;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace QualaNor.Seeding.SeedProviders;

public class EventTriggerSeedProvider : DbEntitySeedProvider<EventTrigger>
{
    /// <summary>
    /// Matches what BuildTriggerDefinitions emits per sensor type: two threshold definitions plus
    /// one idle definition, or three idle definitions when no property qualifies.
    /// </summary>
    private const int TriggersPerSensorType = 3;

    private readonly IDbEntitySeedProvider<Sensor> sensorSeedProvider;
    /// <summary>
    /// Holds only telemetry-supported sensor types, keyed by ID; sensors whose type is absent here
    /// are ignored when definitions are built.
    /// </summary>
    private readonly IReadOnlyDictionary<Guid, SensorType> sensorTypesCache;
    /// <summary>
    /// Shared by every criterion's created, modified and sync dates so reseeding writes the same
    /// values each time.
    /// </summary>
    private static readonly DateTimeOffset CriterionTimestamp = new(2025, 5, 1, 0, 0, 0, TimeSpan.Zero);

    public EventTriggerSeedProvider(
        ISensorTypeAccessor sensorTypeAccessor,
        IDbEntitySeedProvider<Sensor> sensorSeedProvider,
        ILicenseHelper? licenseHelper = null)
    {
        this.sensorSeedProvider = sensorSeedProvider;
        // A null licenseHelper passes a null license to the accessor; ToDictionary throws if two
        // telemetry types share an ID.
        this.sensorTypesCache = sensorTypeAccessor
            .GetSeededSensorTypes(licenseHelper?.GetLicense())
            .Where(sensorType => sensorType.IsTelemetrySupported)
            .ToDictionary(sensorType => sensorType.ID);
    }

    /// <summary>
    /// Three per cached sensor type, whereas Generate emits definitions only for types that have a
    /// seeded sensor.
    /// </summary>
    public override int GenerateCount => this.sensorTypesCache.Count * TriggersPerSensorType;

    public override IEnumerable<EventTrigger> Generate()
    {
        var triggerDefinitions = this.BuildTriggerDefinitions();
        var triggers = new List<EventTrigger>(triggerDefinitions.Count);

        for (var index = 0; index < triggerDefinitions.Count; index++)
        {
            var definition = triggerDefinitions[index];
            // This lookup cannot miss, because BuildTriggerDefinitions keeps only sensors whose
            // type is in the cache.
            var sensorType = this.sensorTypesCache[definition.Sensor.AssetTypeId];

            // A null property name is what marks an idle definition; threshold definitions always
            // carry both a property and a value.
            if (definition.PropertyName is null)
            {
                // Timeouts grow with Sequence: after two threshold definitions the idle one has
                // Sequence 2, giving 11 and 25 minutes; with no thresholds, Sequences 0, 1 and 2
                // give 5/15, 8/20 and 11/25 minutes.
                triggers.Add(new SensorIdleEventTrigger
                {
                    ID = CreateDeterministicId(sensorType.ID, definition.Name),
                    Name = definition.Name,
                    SensorTypeId = sensorType.ID,
                    SensorIdleTimeout = TimeSpan.FromMinutes(5 + (definition.Sequence * 3)),
                    AutoCloseTimeout = TimeSpan.FromMinutes(15 + (definition.Sequence * 5)),
                    Priority = EventPriority.Normal,
                    EventInstructions = $"Investigate loss of telemetry from {sensorType.DisplayName} instruments in this area.",
                    CustomerId = definition.Sensor.CustomerId,
                    FacilityId = definition.Sensor.FacilityId,
                    DomainId = definition.Sensor.DomainId,
                });

                continue;
            }

            var thresholdTrigger = new ThresholdEventTrigger
            {
                ID = CreateDeterministicId(sensorType.ID, definition.Name),
                Name = definition.Name,
                SensorTypeId = sensorType.ID,
                LogicalOperator = LogicalOperator.And,
                AutoCloseTimeout = TimeSpan.FromMinutes(30),
                Priority = EventPriority.High,
                EventInstructions = $"Check {sensorType.DisplayName} alarm conditions and investigate elevated dose rate readings.",
                CustomerId = definition.Sensor.CustomerId,
                FacilityId = definition.Sensor.FacilityId,
                DomainId = definition.Sensor.DomainId,
            };

            // Each threshold trigger gets exactly one criterion, linked both by ID and by
            // navigation; GetValueOrDefault never falls back to zero here because threshold
            // definitions always set ThresholdValue.
            thresholdTrigger.EventTriggerCriteria.Add(new ThresholdEventTriggerCriterion
            {
                ID = CreateDeterministicCriterionId(thresholdTrigger.ID, definition.PropertyName, definition.Sequence),
                EventTriggerId = thresholdTrigger.ID,
                EventTrigger = thresholdTrigger,
                PropertyName = definition.PropertyName,
                ComparisonType = ComparisonType.GreaterThanOrEqualTo,
                ThresholdValue = definition.ThresholdValue.GetValueOrDefault(),
                DateCreated = CriterionTimestamp,
                DateModified = CriterionTimestamp,
                DateSyncCreated = CriterionTimestamp,
                DateSyncModified = CriterionTimestamp,
            });

            triggers.Add(thresholdTrigger);
        }

        return triggers;
    }

    /// <summary>
    /// Hashes "EventTriggerSeedProvider|typeId|name" with SHA-256 and keeps the first 16 bytes, so
    /// the same type and name always yield the same GUID. Names are built with culture-sensitive
    /// number formatting, so the decimal separator of the current culture can change the resulting
    /// ID.
    /// </summary>
    public static Guid CreateDeterministicId(Guid sensorTypeId, string triggerName)
    {
        var seed = $"{nameof(EventTriggerSeedProvider)}|{sensorTypeId:D}|{triggerName}";
        var hashBytes = SHA256.HashData(Encoding.UTF8.GetBytes(seed));
        var guidBytes = new byte[16];
        Array.Copy(hashBytes, guidBytes, guidBytes.Length);
        return new Guid(guidBytes);
    }

    private static Guid CreateDeterministicCriterionId(Guid triggerId, string propertyName, int sequence)
    {
        // The "criterion" tag and the trigger ID in the seed keep criterion IDs apart from trigger
        // IDs built from the same inputs.
        var seed = $"{nameof(EventTriggerSeedProvider)}|criterion|{triggerId:D}|{propertyName}|{sequence}";
        var hashBytes = SHA256.HashData(Encoding.UTF8.GetBytes(seed));
        var guidBytes = new byte[16];
        Array.Copy(hashBytes, guidBytes, guidBytes.Length);
        return new Guid(guidBytes);
    }

    /// <summary>
    /// Sequence is the property index for threshold definitions, feeding the criterion ID, and a
    /// running position for idle definitions, feeding their timeouts.
    /// </summary>
    private sealed record TriggerSeedDefinition(
        Sensor Sensor,
        string Name,
        string? PropertyName,
        double? ThresholdValue,
        int Sequence);

    private List<TriggerSeedDefinition> BuildTriggerDefinitions()
    {
        // Picks the lowest-ID sensor of each cached type; every trigger for that type takes its
        // customer, facility and domain from this one sensor.
        var sensorByType = this.sensorSeedProvider.Generate()
            .Where(sensor => this.sensorTypesCache.ContainsKey(sensor.AssetTypeId))
            .GroupBy(sensor => sensor.AssetTypeId)
            .Select(group => group.OrderBy(sensor => sensor.ID).First())
            .ToDictionary(sensor => sensor.AssetTypeId);
        var triggerDefinitions = new List<TriggerSeedDefinition>();

        // Ordering by type ID keeps the output order stable between runs.
        foreach (var sensor in sensorByType.Values.OrderBy(sensor => sensor.AssetTypeId))
        {
            var sensorType = this.sensorTypesCache[sensor.AssetTypeId];
            var supportedProperties = GetSupportedThresholdProperties(sensorType).ToList();
            var idleTriggerCount = 1;

            // Properties arrive sorted by priority, so Take(2) keeps the two most relevant ones;
            // the second property also gets index 1 and so the higher threshold, for example 40
            // instead of 25 for a dose rate.
            var thresholdTriggers = supportedProperties
                .Take(2)
                .Select((property, propertyIndex) =>
                {
                    var propertyName = property.Name;
                    var thresholdValue = GetThresholdValue(sensorType, propertyName, propertyIndex);

                    return new TriggerSeedDefinition(
                        sensor,
                        GetTriggerName(sensorType, propertyName, thresholdValue),
                        propertyName,
                        thresholdValue,
                        propertyIndex);
                })
                .ToList();

            // With a single qualifying property, a second threshold on the same property at index
            // 1 is added, for example Hp10DoseRate on a Dmc type at 50 and then 75.
            if (thresholdTriggers.Count == 1)
            {
                var firstTrigger = thresholdTriggers[0];
                var escalatedValue = GetThresholdValue(sensorType, firstTrigger.PropertyName!, 1);

                thresholdTriggers.Add(new TriggerSeedDefinition(
                    sensor,
                    GetTriggerName(sensorType, firstTrigger.PropertyName!, escalatedValue, " Escalation"),
                    firstTrigger.PropertyName,
                    escalatedValue,
                    1));
            }

            // Three idle monitors make up the count of three when the type has no double-valued
            // property.
            if (thresholdTriggers.Count == 0)
            {
                idleTriggerCount = 3;
            }

            triggerDefinitions.AddRange(thresholdTriggers.Take(2));

            for (var idleIndex = 0; idleIndex < idleTriggerCount; idleIndex++)
            {
                triggerDefinitions.Add(new TriggerSeedDefinition(
                    sensor,
                    GetIdleTriggerName(sensorType, idleIndex),
                    null,
                    null,
                    thresholdTriggers.Count + idleIndex));
            }
        }

        return triggerDefinitions;
    }

    private static IEnumerable<dynamic> GetSupportedThresholdProperties(SensorType sensorType)
    {
        // MeasurementProperties is read dynamically; each item must expose Name and PropertyInfo,
        // and a null collection yields no properties.
        IEnumerable<dynamic> measurementProperties = sensorType.MeasurementProperties;

        return (measurementProperties ?? Enumerable.Empty<dynamic>())
            .Where(property => IsSupportedNumericProperty(property.PropertyInfo))
            .OrderBy(property => GetPropertyPriority(property.Name))
            .ThenBy(property => property.Name);
    }

    private static bool IsSupportedNumericProperty(PropertyInfo propertyInfo)
    {
        // Unwraps double? so both double and nullable double properties qualify; every other
        // numeric type is excluded.
        var propertyType = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
        return propertyType == typeof(double);
    }

    private static int GetPropertyPriority(string propertyName)
    {
        // The order of checks matters: "Hp10DoseRate" gets 0, "GammaDoseRate" 1, "CountRate" 2
        // because Rate is tested before Count, "TotalDose" 3, "PulseCount" 4, anything else 10.
        if (propertyName.Equals("Hp10DoseRate", StringComparison.OrdinalIgnoreCase))
        {
            return 0;
        }

        if (propertyName.Contains("DoseRate", StringComparison.OrdinalIgnoreCase))
        {
            return 1;
        }

        if (propertyName.Contains("Rate", StringComparison.OrdinalIgnoreCase))
        {
            return 2;
        }

        if (propertyName.Contains("Dose", StringComparison.OrdinalIgnoreCase))
        {
            return 3;
        }

        if (propertyName.Contains("Count", StringComparison.OrdinalIgnoreCase))
        {
            return 4;
        }

        return 10;
    }

    private static double GetThresholdValue(SensorType sensorType, string propertyName, int propertyIndex)
    {
        // Sensor-type name matches are case-insensitive substring tests on Name, not DisplayName.
        // DoseRate is tested before Rate and Dose, so "GammaDoseRate" at index 0 gets 25 rather
        // than 10 or 5.
        if (sensorType.Name.Contains("Dmc", StringComparison.OrdinalIgnoreCase) &&
            propertyName.Equals("Hp10DoseRate", StringComparison.OrdinalIgnoreCase))
        {
            return propertyIndex == 0 ? 50 : 75;
        }

        if (sensorType.Name.Contains("Epd", StringComparison.OrdinalIgnoreCase) &&
            propertyName.Equals("Hp10DoseRate", StringComparison.OrdinalIgnoreCase))
        {
            return propertyIndex == 0 ? 100 : 150;
        }

        if (propertyName.Contains("DoseRate", StringComparison.OrdinalIgnoreCase))
        {
            return propertyIndex == 0 ? 25 : 40;
        }

        if (propertyName.Contains("Rate", StringComparison.OrdinalIgnoreCase))
        {
            return propertyIndex == 0 ? 10 : 20;
        }

        if (propertyName.Contains("Dose", StringComparison.OrdinalIgnoreCase))
        {
            return propertyIndex == 0 ? 5 : 10;
        }

        if (propertyName.Contains("Count", StringComparison.OrdinalIgnoreCase))
        {
            return propertyIndex == 0 ? 100 : 250;
        }

        return propertyIndex == 0 ? 1 : 2;
    }

    private static string GetTriggerName(SensorType sensorType, string propertyName, double thresholdValue, string suffix = "")
    {
        // The Dmc and Epd branches ignore the suffix; their escalation names still differ through
        // the threshold value, such as "> 50" and "> 75".
        if (sensorType.Name.Contains("Dmc", StringComparison.OrdinalIgnoreCase) &&
            propertyName.Equals("Hp10DoseRate", StringComparison.OrdinalIgnoreCase))
        {
            return $"DMC Dose Rate > {thresholdValue:0}";
        }

        if (sensorType.Name.Contains("Epd", StringComparison.OrdinalIgnoreCase) &&
            propertyName.Equals("Hp10DoseRate", StringComparison.OrdinalIgnoreCase))
        {
            return $"EPD Hp10 Dose Rate > {thresholdValue:0}";
        }

        // For example "Gamma CountRate > 10 Escalation"; the format shows up to three decimals,
        // while the Dmc and Epd branches round to whole numbers.
        return $"{sensorType.DisplayName} {propertyName} > {thresholdValue:0.###}{suffix}";
    }

    private static string GetIdleTriggerName(SensorType sensorType, int idleIndex)
    {
        // The first idle monitor is unnumbered and the next ones are numbered from 2, so names
        // stay distinct and so do their hashed IDs.
        if (idleIndex == 0)
        {
            return $"{sensorType.DisplayName} Idle Monitor";
        }

        return $"{sensorType.DisplayName} Idle Monitor {idleIndex + 1}";
    }
}
