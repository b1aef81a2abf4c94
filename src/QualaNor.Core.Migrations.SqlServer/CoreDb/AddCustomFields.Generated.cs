/*
 * Adds custom field support: CustomFieldDefinitions describe fields, optionally scoped to an asset
 * type, and CustomFieldValues store values against a definition, optionally tied to an asset.
 * CustomProviderDefinitions, created alongside, hold named JSON settings with a poll interval, an
 * enabled flag and a sensor type, optionally scoped to a customer or facility. Up also adds a
 * nullable int column to SensorMoveCriteria. Tables are created after the tables their foreign
 * keys target, and Down drops them in reverse so no constraint ever points at a missing table.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddCustomFields : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing SensorMoveCriteria rows receive NULL and need no backfill.
            migrationBuilder.AddColumn<int>(
                name: "TagsSensorMoveCriterion_ComparisonType",
                table: "SensorMoveCriteria",
                type: "int",
                nullable: true);

            // CustomFieldDefinitionType is a required string of at most 34 characters, so every
            // insert must give it a value that fits; Options is unbounded text whose structure the
            // schema does not enforce. IsRequired is stored as a plain bit, and nothing in this
            // schema checks that a value row exists for a required field.
            migrationBuilder.CreateTable(
                name: "CustomFieldDefinitions",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AssetTypeId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    CustomFieldDefinitionType = table.Column<string>(type: "nvarchar(34)", maxLength: 34, nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Description = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsRequired = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Options = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // ID must be supplied on insert; it has no default or identity.
                    table.PrimaryKey("PK_CustomFieldDefinitions", x => x.ID);
                    // AssetTypeId is nullable, so a definition need not belong to any asset type;
                    // Restrict makes deleting an asset type fail while definitions still reference
                    // it.
                    table.ForeignKey(
                        name: "FK_CustomFieldDefinitions_AssetTypes_AssetTypeId",
                        column: x => x.AssetTypeId,
                        principalTable: "AssetTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // PollInterval maps to SQL Server time, which holds only values from zero to just
            // under 24 hours, so an interval of a day or longer cannot be stored.
            // CustomProviderType is a plain int and Json is unbounded text, neither checked by the
            // schema, and DomainId is required without any foreign key.
            migrationBuilder.CreateTable(
                name: "CustomProviderDefinitions",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomProviderType = table.Column<int>(type: "int", nullable: false),
                    CustomerId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DomainId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsEnabled = table.Column<bool>(type: "bit", nullable: false),
                    Json = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    PollInterval = table.Column<TimeSpan>(type: "time", nullable: false),
                    SensorTypeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // Like the other new tables, keyed by a caller-supplied GUID ID.
                    table.PrimaryKey("PK_CustomProviderDefinitions", x => x.ID);
                    // Customer and facility links are both optional; Restrict blocks deleting
                    // either principal while any provider definition, including one with IsDeleted
                    // set, still refers to it.
                    table.ForeignKey(
                        name: "FK_CustomProviderDefinitions_Customers_CustomerId",
                        column: x => x.CustomerId,
                        principalTable: "Customers",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_CustomProviderDefinitions_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Each value row has a required CustomFieldValueType string of at most 21 characters
            // and several typed value columns, BooleanValue, DateOnlyValue, TextValue,
            // SelectedOption and SelectedOptions, all nullable so a row need not fill every one.
            // DateOnlyValue is a SQL date, so any time part of a stored DateTime is dropped.
            migrationBuilder.CreateTable(
                name: "CustomFieldValues",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AssetId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    BooleanValue = table.Column<bool>(type: "bit", nullable: true),
                    CustomFieldDefinitionId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    CustomFieldValueType = table.Column<string>(type: "nvarchar(21)", maxLength: 21, nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateOnlyValue = table.Column<DateTime>(type: "date", nullable: true),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SelectedOption = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SelectedOptions = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    TextValue = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // The key is ID, so nothing in this schema stops several value rows for the
                    // same definition and asset.
                    table.PrimaryKey("PK_CustomFieldValues", x => x.ID);
                    // AssetId is nullable, so a value can exist without an asset; Restrict stops
                    // deleting an asset that still has value rows.
                    table.ForeignKey(
                        name: "FK_CustomFieldValues_Assets_AssetId",
                        column: x => x.AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // The definition link is required, and Restrict stops deleting a definition
                    // while any value row, including one with IsDeleted set, still refers to it.
                    table.ForeignKey(
                        name: "FK_CustomFieldValues_CustomFieldDefinitions_CustomFieldDefinitionId",
                        column: x => x.CustomFieldDefinitionId,
                        principalTable: "CustomFieldDefinitions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Every foreign key column created here gets its own index, since SQL Server does not
            // add them automatically; they speed lookups by parent and the Restrict checks when a
            // parent row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_CustomFieldDefinitions_AssetTypeId",
                table: "CustomFieldDefinitions",
                column: "AssetTypeId");

            // The DateSyncModified indexes, here and for the other two tables, support queries
            // that filter or order by last sync change time.
            migrationBuilder.CreateIndex(
                name: "IX_CustomFieldDefinitions_DateSyncModified",
                table: "CustomFieldDefinitions",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_CustomFieldValues_AssetId",
                table: "CustomFieldValues",
                column: "AssetId");

            // Lets all values of one definition be found, and a definition delete be checked,
            // without scanning CustomFieldValues.
            migrationBuilder.CreateIndex(
                name: "IX_CustomFieldValues_CustomFieldDefinitionId",
                table: "CustomFieldValues",
                column: "CustomFieldDefinitionId");

            migrationBuilder.CreateIndex(
                name: "IX_CustomFieldValues_DateSyncModified",
                table: "CustomFieldValues",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_CustomProviderDefinitions_CustomerId",
                table: "CustomProviderDefinitions",
                column: "CustomerId");

            migrationBuilder.CreateIndex(
                name: "IX_CustomProviderDefinitions_DateSyncModified",
                table: "CustomProviderDefinitions",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_CustomProviderDefinitions_FacilityId",
                table: "CustomProviderDefinitions",
                column: "FacilityId");

            // SensorTypeId is indexed like a foreign key column but has no foreign key constraint,
            // so the database does not check it against any table.
            migrationBuilder.CreateIndex(
                name: "IX_CustomProviderDefinitions_SensorTypeId",
                table: "CustomProviderDefinitions",
                column: "SensorTypeId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Values goes first because it references CustomFieldDefinitions; dropping the
            // definitions while that foreign key exists would fail.
            migrationBuilder.DropTable(
                name: "CustomFieldValues");

            // Provider definitions have no foreign key to the other new tables, so their place in
            // this sequence does not affect whether the drops succeed.
            migrationBuilder.DropTable(
                name: "CustomProviderDefinitions");

            migrationBuilder.DropTable(
                name: "CustomFieldDefinitions");

            // The SensorMoveCriteria column is independent of the three tables, so dropping it
            // last only mirrors its place at the start of Up.
            migrationBuilder.DropColumn(
                name: "TagsSensorMoveCriterion_ComparisonType",
                table: "SensorMoveCriteria");
        }
    }
}
