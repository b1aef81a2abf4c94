/*
 * Lets zones form a tree by giving each one an optional parent in the same table, and removes that
 * link again on rollback. Up adds the column, indexes it and then ties it to the table's own ID;
 * Down undoes these steps in reverse order.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20230117120017_AddZoneHierarchy")]
    public partial class AddZoneHierarchy : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows stay valid without a parent; a null ParentId marks a
            // top-level zone.
            migrationBuilder.AddColumn<byte[]>(
                name: "ParentId",
                table: "issuereturn_Zones",
                type: "BLOB",
                nullable: true);

            // Indexing ParentId helps queries that find a zone's children.
            migrationBuilder.CreateIndex(
                name: "IX_issuereturn_Zones_ParentId",
                table: "issuereturn_Zones",
                column: "ParentId");

            // Restrict blocks deleting a zone while any child zone still points to it.
            migrationBuilder.AddForeignKey(
                name: "FK_issuereturn_Zones_issuereturn_Zones_ParentId",
                table: "issuereturn_Zones",
                column: "ParentId",
                principalTable: "issuereturn_Zones",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the constraint first means it no longer depends on the column when that
            // column is removed.
            migrationBuilder.DropForeignKey(
                name: "FK_issuereturn_Zones_issuereturn_Zones_ParentId",
                table: "issuereturn_Zones");

            migrationBuilder.DropIndex(
                name: "IX_issuereturn_Zones_ParentId",
                table: "issuereturn_Zones");

            migrationBuilder.DropColumn(
                name: "ParentId",
                table: "issuereturn_Zones");
        }
    }
}
