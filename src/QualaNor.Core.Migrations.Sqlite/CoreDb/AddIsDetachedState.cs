/*
 * Entity Framework Core migration that adds a non-nullable boolean column to the AssetStates table
 * in the SQLite database of CoreDbContext, ordered among migrations by its identifier.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230612132932_AddIsDetachedState")]
    public partial class AddIsDetachedState : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SQLite stores the flag as INTEGER, and the false default fills rows that already
            // exist, since the column is not nullable.
            migrationBuilder.AddColumn<bool>(
                name: "IsDetachedState",
                table: "AssetStates",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
