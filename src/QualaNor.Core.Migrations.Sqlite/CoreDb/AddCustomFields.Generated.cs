/*
 * Adds per-asset-type custom field definitions and per-asset custom field values, each keyed by a
 * BLOB ID. Every value points at both an asset and a definition. CustomFieldDefinitions is created
 * before CustomFieldValues because the values table declares a foreign key to it. Up also adds a
 * DateSyncModified index to CustomResources, a table this migration does not create, so that table
 * and column must already exist. Down drops the values, then the definitions, then that index.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddCustomFields : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // CustomFieldDefinitionType is a required text column declared with a maximum length
            // of 34, and SQLite does not enforce such lengths itself. Options is free text; its
            // format is not constrained at this level.
            migrationBuilder.CreateTable(
                name: "CustomFieldDefinitions",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_CustomFieldDefinitions"),
                    AssetTypeId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    CustomFieldDefinitionType = table.Column<string>(type: "TEXT", maxLength: 34, nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    Description = table.Column<string>(type: "TEXT", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsRequired = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Options = table.Column<string>(type: "TEXT", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                    // AssetTypeId is required, so every definition must name an existing
                    // AssetTypes row. Restrict then blocks deleting that asset type while
                    // definitions still use it.
                    table.ForeignKey(
                        name: "FK_CustomFieldDefinitions_AssetTypes_AssetTypeId",
                        column: x => x.AssetTypeId,
                        principalTable: "AssetTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // A value row has several typed slots: boolean, DateOnly stored as TEXT, text, a
            // single selected option and a selected-options text. All of them are nullable, so the
            // schema does not decide which slot is filled. The type column is limited to 21
            // characters in the model only, since SQLite does not enforce it.
            migrationBuilder.CreateTable(
                name: "CustomFieldValues",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_CustomFieldValues"),
                    AssetId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    BooleanValue = table.Column<bool>(type: "INTEGER", nullable: true),
                    CustomFieldDefinitionId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    CustomFieldValueType = table.Column<string>(type: "TEXT", maxLength: 21, nullable: false),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateOnlyValue = table.Column<DateOnly>(type: "TEXT", nullable: true),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    SelectedOption = table.Column<string>(type: "TEXT", nullable: true),
                    SelectedOptions = table.Column<string>(type: "TEXT", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    TextValue = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // Both foreign keys are required and use Restrict. Neither an asset nor a
                    // definition can be deleted while a value still references it.
                    table.ForeignKey(
                        name: "FK_CustomFieldValues_Assets_AssetId",
                        column: x => x.AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // This second key makes CustomFieldDefinitions a prerequisite for this table.
                    // That is why the definitions table is created first and dropped after the
                    // values table.
                    table.ForeignKey(
                        name: "FK_CustomFieldValues_CustomFieldDefinitions_CustomFieldDefinitionId",
                        column: x => x.CustomFieldDefinitionId,
                        principalTable: "CustomFieldDefinitions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This index goes on CustomResources, not on either new table. It fails if
            // CustomResources or its DateSyncModified column does not already exist.
            migrationBuilder.CreateIndex(
                name: "IX_CustomResources_DateSyncModified",
                table: "CustomResources",
                column: "DateSyncModified");

            // Indexing AssetTypeId speeds up fetching the definitions for one asset type.
            migrationBuilder.CreateIndex(
                name: "IX_CustomFieldDefinitions_AssetTypeId",
                table: "CustomFieldDefinitions",
                column: "AssetTypeId");

            migrationBuilder.CreateIndex(
                name: "IX_CustomFieldDefinitions_DateSyncModified",
                table: "CustomFieldDefinitions",
                column: "DateSyncModified");

            // The AssetId and CustomFieldDefinitionId indexes serve lookups of all values for an
            // asset or for a definition. They also serve the Restrict checks made when those
            // principal rows are deleted.
            migrationBuilder.CreateIndex(
                name: "IX_CustomFieldValues_AssetId",
                table: "CustomFieldValues",
                column: "AssetId");

            migrationBuilder.CreateIndex(
                name: "IX_CustomFieldValues_CustomFieldDefinitionId",
                table: "CustomFieldValues",
                column: "CustomFieldDefinitionId");

            // Each table gets its own DateSyncModified index, matching the pattern used on the
            // other tables in these migrations.
            migrationBuilder.CreateIndex(
                name: "IX_CustomFieldValues_DateSyncModified",
                table: "CustomFieldValues",
                column: "DateSyncModified");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // CustomFieldValues goes first because its foreign key references
            // CustomFieldDefinitions.
            migrationBuilder.DropTable(
                name: "CustomFieldValues");

            migrationBuilder.DropTable(
                name: "CustomFieldDefinitions");

            // The CustomResources index is removed last, while the CustomResources table itself
            // stays in place.
            migrationBuilder.DropIndex(
                name: "IX_CustomResources_DateSyncModified",
                table: "CustomResources");
        }
    }
}
