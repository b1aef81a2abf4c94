using System.Collections.Generic;

namespace QualaNor.Seeding.SeedProviders.DataSets;

/// <summary>
/// Represents fitness category seed values.
/// </summary>
/// <param name="Code">The category code.</param>
/// <param name="Description">The category description.</param>
/// <param name="IsCommentRequired">Indicates whether comments are required.</param>
/// <param name="IsRcaAccessBlocked">Indicates whether RCA access is blocked.</param>
public sealed record FitnessCategorySeedData(
    string Code,
    string Description,
    bool IsCommentRequired,
    bool IsRcaAccessBlocked);

/// <summary>
/// Provides nuclear radiation control fitness category values.
/// </summary>
public static class FitnessCategoryDataSet
{
    /// <summary>
    /// Gets the fitness category seed values.
    /// </summary>
    public static IReadOnlyList<FitnessCategorySeedData> All { get; } =
    [
        new(
            Code: "FIT",
            Description: "Medically fit for radiological controlled area access and routine dose work.",
            IsCommentRequired: false,
            IsRcaAccessBlocked: false),
        new(
            Code: "RESP",
            Description: "Fit for radiation work with respiratory protective equipment when task-assessed.",
            IsCommentRequired: false,
            IsRcaAccessBlocked: false),
        new(
            Code: "MON",
            Description: "Fit for radiation work with enhanced contamination monitoring and dose review.",
            IsCommentRequired: true,
            IsRcaAccessBlocked: false),
        new(
            Code: "TEMP",
            Description: "Temporarily restricted from radiological controlled area access pending occupational health review.",
            IsCommentRequired: true,
            IsRcaAccessBlocked: true)
    ];
}
