/*
 * Moves the integer DecayEmissionType column from the Assets table to the Nuclides table through
 * an Entity Framework Core migration. Down reverses Up.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230301155012_MoveDecayEmissionType")]
    public partial class MoveDecayEmissionType : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(name: "DecayEmissionType", table: "Assets");
            // Existing Nuclides rows get 0 because the column is non-nullable, and the values
            // dropped from Assets are not copied across.
            migrationBuilder.AddColumn<int>(name: "DecayEmissionType", table: "Nuclides", type: "INTEGER", nullable: false, defaultValue: 0);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(name: "DecayEmissionType", table: "Nuclides");
            // The column comes back nullable, so existing Assets rows hold NULL after rollback.
            migrationBuilder.AddColumn<int>(name: "DecayEmissionType", table: "Assets", type: "INTEGER", nullable: true);
        }
    }
}
