/*
 * Binds this EF Core migration to CoreDbContext under the identifier EF Core uses to order and
 * record applied migrations.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

using QualaNor.Core.Database;

[DbContext(typeof(CoreDbContext))]
[Migration("20210705111215_EF5")]
public partial class EF5 : Migration
{
    /// <summary>
    /// EF Core creates migrations through a public parameterless constructor like this one.
    /// </summary>
    public EF5() {}
}
