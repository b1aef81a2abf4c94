/*
 * Replaces the single asset type reference on each routine test definition with a separate
 * relationship table, so one definition can be linked to many asset types and one asset type to
 * many definitions. Up first removes the old column together with its foreign key and index, then
 * builds the new table with its keys and indexes. Down drops the table and restores the column,
 * its index and its foreign key, in that order.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230608133103_AddRoutineTestDefinitionAssetTypes")]
    public partial class AddRoutineTestDefinitionAssetTypes : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The foreign key and the index both depend on AssetTypeId, so they are removed before
            // the column itself is dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_RoutineTestDefinitions_AssetTypes_AssetTypeId",
                table: "RoutineTestDefinitions");

            migrationBuilder.DropIndex(
                name: "IX_RoutineTestDefinitions_AssetTypeId",
                table: "RoutineTestDefinitions");

            migrationBuilder.DropColumn(
                name: "AssetTypeId",
                table: "RoutineTestDefinitions");

            // Each row links one asset type to one routine test definition. It also carries the
            // same created, modified, sync, server and soft-delete columns as the other tables.
            migrationBuilder.CreateTable(
                name: "AssetTypeRoutineTestDefinitionRelationships",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateCreated = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateModified = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateServerCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateServerModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    AssetTypeId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    RoutineTestDefinitionId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    DevMetadata = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Rows are keyed by their own ID rather than by the pair of linked IDs.
                    // Nothing here stops the same asset type and definition pair from being stored
                    // twice.
                    table.PrimaryKey("PK_AssetTypeRoutineTestDefinitionRelationships", x => x.ID);
                    // Both link columns are nullable, so a row may point at only one side or at
                    // neither. With Restrict, the database refuses to delete an asset type or
                    // definition while any row still references it.
                    table.ForeignKey(
                        name: "FK_AssetTypeRoutineTestDefinitionRelationships_AssetTypes_AssetTypeId",
                        column: x => x.AssetTypeId,
                        principalTable: "AssetTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_AssetTypeRoutineTestDefinitionRelationships_RoutineTestDefinitions_RoutineTestDefinitionId",
                        column: x => x.RoutineTestDefinitionId,
                        principalTable: "RoutineTestDefinitions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeRoutineTestDefinitionRelationships_AssetTypeId",
                table: "AssetTypeRoutineTestDefinitionRelationships",
                column: "AssetTypeId");

            // This index supports lookups and ordering by sync modification time. The other two
            // indexes speed up joins from either side of the link.
            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeRoutineTestDefinitionRelationships_DateSyncModified",
                table: "AssetTypeRoutineTestDefinitionRelationships",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_AssetTypeRoutineTestDefinitionRelationships_RoutineTestDefinitionId",
                table: "AssetTypeRoutineTestDefinitionRelationships",
                column: "RoutineTestDefinitionId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The table is dropped first so that nothing still references RoutineTestDefinitions
            // through it when the old column returns.
            migrationBuilder.DropTable(
                name: "AssetTypeRoutineTestDefinitionRelationships");

            // The restored column is non-nullable, so existing rows need a value. The default
            // value supplies it.
            migrationBuilder.AddColumn<byte[]>(
                name: "AssetTypeId",
                table: "RoutineTestDefinitions",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0]);

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestDefinitions_AssetTypeId",
                table: "RoutineTestDefinitions",
                column: "AssetTypeId");

            // The foreign key is added after the column and its index exist. This matches the
            // reverse of the order used in Up.
            migrationBuilder.AddForeignKey(
                name: "FK_RoutineTestDefinitions_AssetTypes_AssetTypeId",
                table: "RoutineTestDefinitions",
                column: "AssetTypeId",
                principalTable: "AssetTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
