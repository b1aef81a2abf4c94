/*
 * Renames one role in the Roles table of the SQLite core database: Up sets its Name to "No Web
 * Access" and Down sets it back to "No Access". Both steps find the row by the same 16-byte ID, so
 * they must stay identical for a rollback to reach the row that Up changed.
 */
#nullable disable
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(Core.Database.CoreDbContext))]
    [Migration("20260519120104_UpdateNoAccessRoleName")]
    public partial class UpdateNoAccessRoleName : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Only the Name column of the row whose ID equals this byte array is updated.
            migrationBuilder.UpdateData(
                 table: "Roles",
                 keyColumn: "ID",
                 keyValue: new byte[] { 0x0B, 0x0B, 0x48, 0xF8, 0x29, 0xCA, 0x2F, 0x4C, 0x9F, 0xD1, 0xA5, 0xF7, 0xBA, 0xDB, 0x38, 0xDA },
                 column: "Name",
                 value: "No Web Access"
                 );
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Restores the earlier name on the same key and leaves every other column unchanged.
            migrationBuilder.UpdateData(
                 table: "Roles",
                 keyColumn: "ID",
                 keyValue: new byte[] { 0x0B, 0x0B, 0x48, 0xF8, 0x29, 0xCA, 0x2F, 0x4C, 0x9F, 0xD1, 0xA5, 0xF7, 0xBA, 0xDB, 0x38, 0xDA },
                 column: "Name",
                 value: "No Access"
                 );
        }
    }
}
