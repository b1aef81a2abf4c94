namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

[DbContext(typeof(CoreDbContext))]
[Migration("20220701162328_MigrateThresholdsToSettings")]
public partial class MigrateThresholdsToSettings : Migration
{
}
