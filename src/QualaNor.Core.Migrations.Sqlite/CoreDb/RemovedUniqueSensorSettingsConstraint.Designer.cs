#pragma warning disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20251209103239_RemovedUniqueSensorSettingsConstraint")]
    public partial class RemovedUniqueSensorSettingsConstraint : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        protected override void Up(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex("IX_issuereturn_Activities_SensorSettingsId", "issuereturn_Activities", (string?)null);
            migrationBuilder.CreateIndex("IX_issuereturn_Activities_SensorSettingsId", "issuereturn_Activities", "SensorSettingsId", (string?)null, false, (string?)null, (bool[]?)null);
        }

        protected override void Down(Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropIndex("IX_issuereturn_Activities_SensorSettingsId", "issuereturn_Activities", (string?)null);
            migrationBuilder.CreateIndex("IX_issuereturn_Activities_SensorSettingsId", "issuereturn_Activities", "SensorSettingsId", (string?)null, true, (string?)null, (bool[]?)null);
        }
    }
}
#pragma warning restore
