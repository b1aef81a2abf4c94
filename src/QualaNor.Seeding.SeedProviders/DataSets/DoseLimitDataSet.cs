using QualaNor.Core.DbModels;

namespace QualaNor.Seeding.SeedProviders.DataSets;

/// <summary>
/// Provides reusable seed records for common dose limits.
/// </summary>
public class DoseLimitDataSet
{
    /// <summary>
    /// Gets the default reusable dose limit seed records.
    /// </summary>
    public static IReadOnlyList<DoseLimitSeedData> All { get; } =
    [
        new("Radiation Worker Monthly Dose Limit", DoseLimitPeriod.Monthly, 1500, 37500, IsDefault: true, IsClassified: null),
        new("Radiation Worker Quarterly Dose Limit", DoseLimitPeriod.Quarter, 5000, 125000, IsDefault: true, IsClassified: null),
        new("Radiation Worker Yearly Dose Limit", DoseLimitPeriod.Year, 20000, 500000, IsDefault: true, IsClassified: null)
    ];
}

/// <summary>
/// Represents a seed-ready dose limit record.
/// </summary>
public sealed record DoseLimitSeedData(
    string Name,
    DoseLimitPeriod Period,
    double? Hp10DoseLimit,
    double? Hp07DoseLimit,
    bool IsDefault,
    bool? IsClassified);
