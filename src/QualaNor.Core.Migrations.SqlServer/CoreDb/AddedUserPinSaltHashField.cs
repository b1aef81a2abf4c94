/*
 * EF Core migration for SQL Server against CoreDbContext that moves the Users PIN column to the
 * name PinSaltHash. Up renames the column and then empties it, and Down only renames it back.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251218124707_AddedUserPinSaltHashField")]
    public partial class AddedUserPinSaltHashField : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The rename keeps existing values, so the UPDATE below must come after it because it
            // targets the new column name.
            migrationBuilder.RenameColumn(
                name: "Pin",
                table: "Users",
                newName: "PinSaltHash");
            
            //NOTE: Added a SQL script to null out existing PINs
            migrationBuilder.Sql("UPDATE [Users] SET [PinSaltHash] = NULL;");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Values cleared by Up stay NULL after this rename.
            migrationBuilder.RenameColumn(
                name: "PinSaltHash",
                table: "Users",
                newName: "Pin");
        }
    }
}
