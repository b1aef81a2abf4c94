using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.DataIntegration;
using QualaNor.DataIntegration.Database;
using QualaNor.DataIntegration.DbModels;
using QualaNor.DataIntegration.Extensions;
using QualaNor.DataIntegration.Options;
using QualaNor.DataIntegration.Services;

namespace DataIntegrationExample;

/// <summary>What the program that runs the library tells the server about itself.</summary>
public class PackageInformation : IPackageInformationService
{
    public string DisplayName => "Data integration example";
    public string Name => typeof(PackageInformation).Assembly.GetName().Name;
    public Version Version => typeof(PackageInformation).Assembly.GetName().Version;
}

/// <summary>The caller's part of the data-integration library: one pass over the integration database.</summary>
public static class IntegrationPass
{
    /// <summary>
    /// Creates the integration database where the library's options place it (when new), logs the
    /// client in, sends every waiting record and returns the transaction of each set that had any.
    /// </summary>
    public static async Task<DbSetImportTransaction[]> Run(IConfiguration configuration, CancellationToken cancellationToken)
    {
        using var services = new ServiceCollection()
            .Configure<ImportClientOptions>(configuration.GetSection(nameof(ImportClientOptions)))
            .Configure<ImportOptions>(configuration.GetSection(nameof(ImportOptions)))
            .Configure<TransactionHistoryOptions>(configuration.GetSection(nameof(TransactionHistoryOptions)))
            .AddSingleton<IPackageInformationService, PackageInformation>()
            // One client: the processor fetches it for each batch, and its login holds for them all.
            .AddSingleton<ImportClient>()
            .BuildServiceProvider();

        var dbOptions = new DbContextOptionsBuilder<DataIntegrationDbContext>();
        dbOptions.ConfigureDatabaseConnection(configuration);
        using var db = new DataIntegrationDbContext(dbOptions.Options);
        db.Database.EnsureCreated();

        await services.GetRequiredService<ImportClient>().LogIn(cancellationToken);
        await new DbIntegrationProcessor(db, services).Process(cancellationToken);

        // The transactions this pass recorded are the ones the context tracks.
        return db.TransactionHistory.Local.ToArray();
    }
}
