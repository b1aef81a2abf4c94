namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

[DbContext(typeof(CoreDbContext))]
[Migration("20220630184547_AddChangeTracking")]
public partial class AddChangeTracking : Migration
{
}
