/*
 * Gives the EF Core design-time tools an IdentityDbContext built with empty options; the second
 * argument is null!, which only silences the nullability warning.
 */
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore;
using QualaNor.Core.Database;

namespace QualaNor.Core.DesignTime;

/// <summary>
///     Used to assist with database migrations.
/// </summary>
public class IdentityDbDesignTimeContextFactory : IDesignTimeDbContextFactory<IdentityDbContext>
{
    public IdentityDbContext CreateDbContext(string[] args)
    {
        return new IdentityDbContext(new DbContextOptions<IdentityDbContext>(), null!);
    }
}
