using Microsoft.EntityFrameworkCore;
using QualaNor.DataIntegration.Database;
using QualaNor.DataIntegration.DbModels;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace QualaNor.DataIntegration
{
  /// <summary>
  /// This class DbIntegrationProcessor manages the integration of various entities into a database.
  /// </summary>
  /// <remarks>
  /// Example usage:
  /// <code>
  /// DbContextOptions options = ...; // Configured DB context options
  /// var processor = new DbIntegrationProcessor(new DataIntegrationDbContext(options), serviceProvider);
  /// await processor.Process(cancellationToken);
  /// </code>
  /// The Process method asynchronously handles record transformations for a set of entities, one after another.
  /// </remarks>
  public class DbIntegrationProcessor
  {
    private readonly DataIntegrationDbContext db;
    private readonly IServiceProvider scope;
    /// <summary>
    /// Initializes a new instance of the DbIntegrationProcessor class with the specified DataIntegrationDbContext instance.
    /// </summary>
    /// <param name="dbContext">
    /// The DataIntegrationDbContext instance to be used for database operations.
    /// </param>
    /// <param name="scope">
    /// The service provider passed on to the created set processors.
    /// </param>
    public DbIntegrationProcessor(DataIntegrationDbContext dbContext, IServiceProvider scope)
    {
      db = dbContext;
      this.scope = scope;
    }

    /// <summary>
    /// Asynchronously processes the integration of different entities into the database based on the provided cancellation token.
    /// </summary>
    /// <param name="cancellationToken">
    /// Accepts a CancellationToken to propagate notification of cancellation if 
    /// the option to cancel the task is available.
    /// </param>
    /// <example>
    /// <code>
    /// await processor.Process(cancellationToken);
    /// </code>
    /// </example>
    /// <returns>
    /// Returns a Task representing the asynchronous operation, which will complete once all entities have been integrated or the operation is cancelled.
    /// </returns>
    public async Task Process(CancellationToken cancellationToken)
    {
      // The factory receives this processor's context and service provider, so every set processor
      // created below shares the one DataIntegrationDbContext.
      var dbSetFactory = new DbSetProcessorFactory(db, scope);
      // The array order is the import order, since the loop below runs the processors one at a
      // time in this sequence. Companies and departments precede users, users precede their
      // qualifications, and activities and sensors precede issue/return events, so keep a set
      // after the sets it depends on when adding or moving entries.
      var integrationProcessors = new IDbSetIntegrationProcessor[]
      {
        dbSetFactory.CreateNew<CompanyImportModel>(m => m.CompanyImports),
        dbSetFactory.CreateNew<DepartmentImportModel>(m => m.DepartmentImports),
        dbSetFactory.CreateNew<QualificationTypeImportModel>(m => m.QualificationTypeImports),
        dbSetFactory.CreateNew<DoseLimitImportModel>(m => m.DoseLimitImports),
        dbSetFactory.CreateNew<UserImportModel>(m => m.UserImports),
        dbSetFactory.CreateNew<UserQualificationImportModel>(m => m.UserQualificationImports),
        dbSetFactory.CreateNew<BetaGammaActivityImportModel>(m => m.BetaGammaActivityImports),
        dbSetFactory.CreateNew<NeutronActivityImportModel>(m => m.NeutronActivityImports),
        dbSetFactory.CreateNew<ActivityIssueReturnPromptImportModel>(m=>m.ActivityIssueReturnPromptImports),
        dbSetFactory.CreateNew<SensorImportModel>(m=>m.SensorImports),
        dbSetFactory.CreateNew<BetaGammaIssueReturnImportModel>(m=>m.BetaGammaIssueReturnImports),
        dbSetFactory.CreateNew<NeutronIssueReturnImportModel>(m=>m.NeutronIssueReturnImports),
      };
      foreach (var processor in integrationProcessors)
      {
        // Each set is awaited before the next starts, so the processors never use the shared
        // context at the same time. An exception or cancellation stops the loop, and the sets
        // after it are not processed in that run.
        await processor.Process(cancellationToken).ConfigureAwait(false);
      }

    }

  }
}
