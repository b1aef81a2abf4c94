/*
 * Creates non-unique indexes on the DateSyncModified column of ScopedModules and Modules, so
 * queries that filter or order by that column can use an index.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddVideoModule : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both tables must already have a DateSyncModified column.
            migrationBuilder.CreateIndex(
                name: "IX_ScopedModules_DateSyncModified",
                table: "ScopedModules",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Modules_DateSyncModified",
                table: "Modules",
                column: "DateSyncModified");
        }
    }
}
