/*
 * Gives Assets an optional PhotoId that points at a Files row and indexes it, and creates an
 * AssetTypeCategories table that has no foreign keys. Up adds the column before the index and
 * foreign key that depend on it. Down undoes this in reverse: foreign key, table, index, then
 * column.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddAssetPhoto : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so asset rows that already exist receive null and are left without a
            // photo.
            migrationBuilder.AddColumn<byte[]>(
                name: "PhotoId",
                table: "Assets",
                type: "BLOB",
                nullable: true);

            // The key is given by the annotations on ID, with the name PK_AssetTypeCategories,
            // which is why the constraints block is empty. Inserts that omit one of the non-null
            // date columns get the default text "0001-01-01 00:00:00+00:00".
            migrationBuilder.CreateTable(
                name: "AssetTypeCategories",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_AssetTypeCategories"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                });

            migrationBuilder.CreateIndex(
                name: "IX_Assets_PhotoId",
                table: "Assets",
                column: "PhotoId");

            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeCategories_DateSyncModified",
                table: "AssetTypeCategories",
                column: "DateSyncModified");

            // Restrict means a Files row cannot be deleted while any asset's PhotoId still holds
            // its ID. A null PhotoId references nothing and is not checked.
            migrationBuilder.AddForeignKey(
                name: "FK_Assets_Files_PhotoId",
                table: "Assets",
                column: "PhotoId",
                principalTable: "Files",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key and index are removed before PhotoId itself is dropped, because both
            // depend on that column.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Files_PhotoId",
                table: "Assets");

            migrationBuilder.DropTable(
                name: "AssetTypeCategories");

            migrationBuilder.DropIndex(
                name: "IX_Assets_PhotoId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "PhotoId",
                table: "Assets");
        }
    }
}
