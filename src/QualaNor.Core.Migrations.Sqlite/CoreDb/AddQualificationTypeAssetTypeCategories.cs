/*
 * Adds to the SQLite schema of CoreDbContext a link table that pairs asset type categories with
 * qualification types, each row carrying an IsRequired flag, and removes it again on rollback. Up
 * builds the table with its primary key, two foreign keys and three indexes, and Down drops the
 * table, which in SQLite also removes its indexes. The AssetTypeCategories and QualificationTypes
 * tables must already exist, because the foreign keys point at them.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20250930080106_AddQualificationTypeAssetTypeCategories")]
    public partial class AddQualificationTypeAssetTypeCategories : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Both link columns are nullable, so a row may reference only one side or neither. The
            // audit TEXT columns are non-null but have a default, so inserts that omit them still
            // pass the NOT NULL check.
            migrationBuilder.CreateTable(
                name: "AssetTypeCategoryQualificationTypeRelationships",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateModified = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateSyncModified = table.Column<byte[]>(type: "BLOB", nullable: false),
                    CreatedBy = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    ModifiedBy = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    SyncModifiedBy = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    SyncOrigin = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    AssetTypeCategoryId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    QualificationTypeId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsRequired = table.Column<bool>(type: "INTEGER", nullable: false),
                    Field1 = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The key is ID alone, so nothing here stops two rows from linking the same
                    // category and qualification type.
                    table.PrimaryKey("PK_AssetTypeCategoryQualificationTypeRelationships", x => x.ID);
                    // Restrict blocks deleting a category while any relationship row still points
                    // at it, so those rows must be removed first.
                    table.ForeignKey(
                        name: "FK_AssetTypeCategoryQualificationTypeRelationships_AssetTypeCategories_AssetTypeCategoryId",
                        column: x => x.AssetTypeCategoryId,
                        principalTable: "AssetTypeCategories",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Likewise, a qualification type cannot be deleted while any relationship row
                    // references it.
                    table.ForeignKey(
                        name: "FK_AssetTypeCategoryQualificationTypeRelationships_QualificationTypes_QualificationTypeId",
                        column: x => x.QualificationTypeId,
                        principalTable: "QualificationTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Lets lookups of all qualification types linked to one category use an index instead
            // of scanning the table.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeCategoryQualificationTypeRelationships_AssetTypeCategoryId",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                column: "AssetTypeCategoryId");

            // Lets queries filter or sort rows by DateSyncModified without a full table scan.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeCategoryQualificationTypeRelationships_DateSyncModified",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                column: "DateSyncModified");

            // Serves the reverse lookup, finding every category linked to a given qualification
            // type.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeCategoryQualificationTypeRelationships_QualificationTypeId",
                table: "AssetTypeCategoryQualificationTypeRelationships",
                column: "QualificationTypeId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Every relationship row is lost, and running Up again recreates the table empty.
            migrationBuilder.DropTable(
                name: "AssetTypeCategoryQualificationTypeRelationships");
        }
    }
}
