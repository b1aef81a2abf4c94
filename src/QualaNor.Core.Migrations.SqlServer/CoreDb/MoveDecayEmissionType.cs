/*
 * Moves the integer DecayEmissionType column from the Assets table to the Nuclides table, and Down
 * moves it back. Values are not carried across in either direction: each step drops one column and
 * adds the other, empty or defaulted.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20230301155149_MoveDecayEmissionType")]
    public partial class MoveDecayEmissionType : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The stored Assets values are discarded here, and nothing copies them to Nuclides.
            migrationBuilder.DropColumn(
                name: "DecayEmissionType",
                table: "Assets");

            // Existing Nuclides rows receive 0, because a non-nullable column needs a value for
            // rows already present.
            migrationBuilder.AddColumn<int>(
                name: "DecayEmissionType",
                table: "Nuclides",
                type: "int",
                nullable: false,
                defaultValue: 0);
        }


        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "DecayEmissionType",
                table: "Nuclides");

            // This is re-added as nullable with no default, so existing Assets rows get NULL
            // rather than their earlier values.
            migrationBuilder.AddColumn<int>(
                name: "DecayEmissionType",
                table: "Assets",
                type: "int",
                nullable: true);
        }
    }
}
