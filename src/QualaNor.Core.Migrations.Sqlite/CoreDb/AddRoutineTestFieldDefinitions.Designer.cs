using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120008_AddRoutineTestFieldDefinitions")]
    public partial class AddRoutineTestFieldDefinitions : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.AlterColumn<byte[]>(
                name: "AssetId",
                table: "CustomFieldValues",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");

            migrationBuilder.AlterColumn<byte[]>(
                name: "AssetTypeId",
                table: "CustomFieldDefinitions",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");

            migrationBuilder.CreateTable(
                name: "RoutineTestFieldDefinitions",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    CreatedBy = table.Column<byte[]>(type: "BLOB", nullable: false),
                    IsSyncReady = table.Column<bool>(type: "INTEGER", nullable: false),
                    ModifiedBy = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateAdded = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateLastModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    CustomFieldDefinitionId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    RoutineTestDefinitionId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    Type = table.Column<bool>(type: "INTEGER", nullable: false),
                    ExternalId = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RoutineTestFieldDefinitions", x => x.ID);
                    table.ForeignKey(
                        name: "FK_RoutineTestFieldDefinitions_CustomFieldDefinitions_CustomFieldDefinitionId",
                        column: x => x.CustomFieldDefinitionId,
                        principalTable: "CustomFieldDefinitions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_RoutineTestFieldDefinitions_RoutineTestDefinitions_RoutineTestDefinitionId",
                        column: x => x.RoutineTestDefinitionId,
                        principalTable: "RoutineTestDefinitions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            migrationBuilder.CreateTable(
                name: "RoutineTestFieldValues",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    CreatedBy = table.Column<byte[]>(type: "BLOB", nullable: false),
                    ModifiedBy = table.Column<byte[]>(type: "BLOB", nullable: false),
                    RoutineTestFieldDefinitionId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    DateAdded = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateLastModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    CustomFieldValueId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    RoutineTestResultId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsSyncReady = table.Column<bool>(type: "INTEGER", nullable: false),
                    ExternalId = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_RoutineTestFieldValues", x => x.ID);
                    table.ForeignKey(
                        name: "FK_RoutineTestFieldValues_CustomFieldValues_CustomFieldValueId",
                        column: x => x.CustomFieldValueId,
                        principalTable: "CustomFieldValues",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_RoutineTestFieldValues_RoutineTestFieldDefinitions_RoutineTestFieldDefinitionId",
                        column: x => x.RoutineTestFieldDefinitionId,
                        principalTable: "RoutineTestFieldDefinitions",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_RoutineTestFieldValues_RoutineTestResults_RoutineTestResultId",
                        column: x => x.RoutineTestResultId,
                        principalTable: "RoutineTestResults",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldDefinitions_CustomFieldDefinitionId",
                table: "RoutineTestFieldDefinitions",
                column: "CustomFieldDefinitionId");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldDefinitions_DateSyncModified",
                table: "RoutineTestFieldDefinitions",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldDefinitions_RoutineTestDefinitionId",
                table: "RoutineTestFieldDefinitions",
                column: "RoutineTestDefinitionId");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldValues_CustomFieldValueId",
                table: "RoutineTestFieldValues",
                column: "CustomFieldValueId");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldValues_DateSyncModified",
                table: "RoutineTestFieldValues",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldValues_RoutineTestFieldDefinitionId",
                table: "RoutineTestFieldValues",
                column: "RoutineTestFieldDefinitionId");

            migrationBuilder.CreateIndex(
                name: "IX_RoutineTestFieldValues_RoutineTestResultId",
                table: "RoutineTestFieldValues",
                column: "RoutineTestResultId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "RoutineTestFieldValues");

            migrationBuilder.DropTable(
                name: "RoutineTestFieldDefinitions");

            migrationBuilder.AlterColumn<byte[]>(
                name: "AssetId",
                table: "CustomFieldValues",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldNullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "AssetTypeId",
                table: "CustomFieldDefinitions",
                type: "BLOB",
                nullable: false,
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldNullable: true);
        }
    }
}
