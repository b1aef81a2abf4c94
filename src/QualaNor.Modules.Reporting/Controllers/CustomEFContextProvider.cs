/*
 * Supplies Entity Framework contexts to the reporting engine by resolving them from one service
 * scope held for the provider's lifetime; disposing the provider disposes that scope.
 */
using DevExpress.Data.Entity;

using Sylenix;

using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

using QualaNor.Core.Database;

namespace QualaNor.Modules.Reporting.Controllers;

public class CustomEFContextProvider : IEFContextProvider, IDisposable
{
    private readonly IServiceScope scope;

    public CustomEFContextProvider(IServiceScope scope)
    {
        this.scope = scope;
    }

    public object GetContext(string connectionName, Type contextType)
    {
        object dbContext = null;
        if (contextType.Is<DbContext>())
        {
            dbContext = scope.ServiceProvider.GetRequiredService(contextType);
            // A CoreDbContext gets EnableLazyLoadProxy set before it is returned; other context
            // types are returned as resolved.
            if (dbContext is CoreDbContext coreContext)
                coreContext.EnableLazyLoadProxy = true;
        }
        else if (connectionName == "efCoreConnection")
        {
            dbContext = scope.ServiceProvider.GetRequiredService(contextType);
        }

        // Stays null when neither branch matches.
        return dbContext;
    }

    public void Dispose() => scope.Dispose();
}
