/*
 * Renames the Users table's Pin column to PinSaltHash and clears all its values; rolling back
 * restores the column name only.
 */
#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251218124616_AddedUserPinSaltHashField")]
    public partial class AddedUserPinSaltHashField : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The rename keeps the column's existing values, which the next statement then wipes.
            migrationBuilder.RenameColumn(
                name: "Pin",
                table: "Users",
                newName: "PinSaltHash");

            // Sets the column to NULL in every row, so no existing value carries into PinSaltHash.
            migrationBuilder.Sql("UPDATE Users SET PinSaltHash = NULL;");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Only the name is reverted; the cleared values are not restored, so rows keep NULL
            // after a rollback.
            migrationBuilder.RenameColumn(
                name: "PinSaltHash",
                table: "Users",
                newName: "Pin");
        }
    }
}
