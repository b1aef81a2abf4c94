/*
 * Adds a nullable TEXT column, WorkingLifeEndDateOverride, to the Assets table of the SQLite
 * schema for CoreDbContext. Entity Framework Core runs Up when migrating forward and Down when
 * rolling back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using System.Runtime.CompilerServices;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20260813125002_AddWorkingLifeEndDateOrride")]
    public partial class AddWorkingLifeEndDateOrride : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The column is nullable, so existing Asset rows get NULL and no default value is
            // needed.
            migrationBuilder.AddColumn<string>(
                name: "WorkingLifeEndDateOverride",
                table: "Assets",
                type: "TEXT",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back discards every value stored in this column.
            migrationBuilder.DropColumn(
                name: "WorkingLifeEndDateOverride",
                table: "Assets");
        }
    }
}
