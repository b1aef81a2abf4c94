#nullable disable
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#pragma warning disable CS8632
#pragma warning disable CS1591

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220701162652_MigrateThresholdsToSettings")]
    public partial class MigrateThresholdsToSettings : Migration
    {
    }
}
