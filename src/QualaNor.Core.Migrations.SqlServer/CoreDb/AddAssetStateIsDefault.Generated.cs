/*
 * Adds three nullable columns to Assets, two bit flags and an unbounded ManufacturerId string, and
 * Down drops the same three columns in the same order.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddAssetStateIsDefault : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A nullable bit gives existing assets NULL rather than false, so code reading these
            // flags must handle three cases: true, false and not set.
            migrationBuilder.AddColumn<bool>(
                name: "IsHighActivitySealedSource",
                table: "Assets",
                type: "bit",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "IsRegistrationRequired",
                table: "Assets",
                type: "bit",
                nullable: true);

            // SQL Server cannot use an nvarchar(max) column as an index key, so ManufacturerId
            // cannot be indexed as declared here.
            migrationBuilder.AddColumn<string>(
                name: "ManufacturerId",
                table: "Assets",
                type: "nvarchar(max)",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "IsHighActivitySealedSource",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "IsRegistrationRequired",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "ManufacturerId",
                table: "Assets");
        }
    }
}
