namespace QualaNor.Seeding.SeedProviders.Options;

/// <summary>
/// Configures runtime options for the seeding sample provider.
/// </summary>
public class SeedProviderOptions
{
    /// <summary>
    /// Gets or sets the number of sample users to generate.
    /// </summary>
    public int GenerateCount { get; set; } = 100;
}
