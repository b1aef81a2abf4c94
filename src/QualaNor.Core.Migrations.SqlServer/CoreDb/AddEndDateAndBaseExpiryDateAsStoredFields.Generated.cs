/*
 * Migration that adds a nullable datetimeoffset column, BaseExpiryDate, to the Assets table on Up,
 * and drops it on Down along with any values it holds.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddEndDateAndBaseExpiryDateAsStoredFields : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable but carries a default of year 1 at offset zero, which SQL
            // Server applies to inserts that omit the column.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "BaseExpiryDate",
                table: "Assets",
                type: "datetimeoffset",
                nullable: true,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropColumn(
                name: "BaseExpiryDate",
                table: "Assets");
        }
    }
}
