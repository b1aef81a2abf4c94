/*
 * Lets the EF Core design-time tools build a CoreDbContext without the application's service
 * setup.
 */
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;

namespace QualaNor.Core.DesignTime;

/// <summary>
///     Used to assist with database migrations.
/// </summary>
public class CoreDbDesignTimeContextFactory : IDesignTimeDbContextFactory<CoreDbContext>
{
    public CoreDbContext CreateDbContext(string[] args)
    {
        // Uses AuthContext.NoAccess with empty options; the other arguments are null or false.
        return new CoreDbContext(AuthContext.NoAccess, null, new DbContextOptions<CoreDbContext>(), null, false, null);
    }
}
