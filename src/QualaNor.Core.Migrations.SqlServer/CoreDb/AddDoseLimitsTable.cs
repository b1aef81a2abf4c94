/*
 * Entity Framework Core migration that creates the DoseLimits table when applied (Up) and drops it
 * when rolled back (Down), so the two methods exactly reverse each other.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class AddDoseLimitsTable : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Name and DateDeleted are the only nullable columns; every other column needs a value
            // on each row.
            migrationBuilder.CreateTable(
                name: "DoseLimits",
                columns: table => new
                    {
                        ID = table.Column<System.Guid>(nullable: false),
                        DateCreated = table.Column<System.DateTimeOffset>(nullable: false),
                        IsDeleted = table.Column<bool>(nullable: false),
                        DateDeleted = table.Column<System.DateTimeOffset>(nullable: true),
                        Name = table.Column<string>(nullable: true),
                        Hp10DoseLimit = table.Column<double>(nullable: false),
                        IsDefault = table.Column<bool>(nullable: false)
                    },
                constraints: table =>
                {
                    // ID is the primary key, so each row needs a distinct Guid.
                    table.PrimaryKey("PK_DoseLimits", x => x.ID);
                });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table also discards every row it holds.
            migrationBuilder.DropTable(
                name: "DoseLimits");
        }
    }
}
