/*
 * Up removes the unique index on Tags.Value, and Down puts it back.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AlterGeneralUseDefaultValue : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Once the unique index is gone, several tags may share the same Value.
            migrationBuilder.DropIndex(
                name: "IX_Tags_Value",
                table: "Tags");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // If duplicate Values were stored while the index was absent, SQL Server cannot build
            // a unique index, so Down fails at this step.
            migrationBuilder.CreateIndex(
                name: "IX_Tags_Value",
                table: "Tags",
                column: "Value",
                unique: true);
        }
    }
}
