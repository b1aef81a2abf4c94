/*
 * Builds integration processors, each bound to one DbSet of the shared context. The caller passes
 * a selector that picks the set off the context, and the factory passes that same context and
 * service provider on to every processor it creates.
 */
using Sylenix.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using QualaNor.DataIntegration.DbModels.Interfaces;
using QualaNor.DataIntegration.Options;

namespace QualaNor.DataIntegration;

public class DbSetProcessorFactory
{
    private readonly Database.DataIntegrationDbContext db;
    private readonly IServiceProvider scope;

    public DbSetProcessorFactory(Database.DataIntegrationDbContext dbContext, IServiceProvider scope)
    {
        db = dbContext;
        this.scope = scope;
    }

    public IDbSetIntegrationProcessor CreateNew<TEntity>(Func<Database.DataIntegrationDbContext, DbSet<TEntity>> dbSetExpression)
        where TEntity : class, IImportModel
    {
        // The selector runs at once against the held context, so the set and the context given to
        // the processor always come from the same instance.
        var dbSet = dbSetExpression(db);
        return new DbSetIntegrationProcessor<TEntity>(db, dbSet, scope);
    }
}
