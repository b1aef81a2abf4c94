/*
 * Gives the EF Core design-time tools a DomainDbContext built with empty options and null for
 * every other argument.
 */
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;

namespace QualaNor.Core.DesignTime;

/// <summary>
///     Used to assist with database migrations.
/// </summary>
public class DomainDbDesignTimeContextFactory : IDesignTimeDbContextFactory<DomainDbContext>
{
    public DomainDbContext CreateDbContext(string[] args)
    {
        return new DomainDbContext(null, new DbContextOptions<DomainDbContext>(), null, null);
    }
}
