#pragma warning disable CA1861
#pragma warning disable IDE1006

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260428135156_AddPassiveDosimetryRecord")]
    public partial class AddPassiveDosimetryRecord : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // On SQLite, key columns are stored as BLOB byte arrays, DateOnly values as TEXT,
            // bools as INTEGER 0 or 1, and doubles as REAL. Only ID, UserId, Status, the two
            // scheduled dates, IsUnblinded, IsDeleted and the four DateSync and DateTime text
            // columns are NOT NULL. Every assignment column and every Confirmed_ value is
            // nullable, so a slot with nothing assigned is stored as nulls. The four text
            // timestamp columns carry a fixed default value, so an insert that leaves them out
            // still succeeds.
            migrationBuilder.CreateTable(
                name: "PassiveDosimetryRecords",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    UserId = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Status = table.Column<int>(type: "INTEGER", nullable: false),
                    ScheduledArrival = table.Column<DateOnly>(type: "TEXT", nullable: false),
                    ScheduledDeparture = table.Column<DateOnly>(type: "TEXT", nullable: false),
                    ConfirmedArrival = table.Column<DateOnly>(type: "TEXT", nullable: true),
                    IsUnblinded = table.Column<bool>(type: "INTEGER", nullable: false),
                    Notes_Unblinding = table.Column<string>(type: "TEXT", nullable: true),
                    HeadTldAssignment_AssetId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    HeadTldAssignment_Serial = table.Column<byte[]>(type: "BLOB", nullable: true),
                    HeadTldAssignment_Reuse = table.Column<int>(type: "INTEGER", nullable: true),
                    Confirmed_SN_TLDv2_H_13i = table.Column<double>(type: "REAL", nullable: true),
                    LeftArmTldAssignment_AssetId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    LeftArmTldAssignment_Serial = table.Column<byte[]>(type: "BLOB", nullable: true),
                    LeftArmTldAssignment_Reuse = table.Column<int>(type: "INTEGER", nullable: true),
                    Confirmed_SN_TLDv2_LA_13i = table.Column<double>(type: "REAL", nullable: true),
                    LeftLegTldAssignment_AssetId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    LeftLegTldAssignment_Serial = table.Column<byte[]>(type: "BLOB", nullable: true),
                    LeftLegTldAssignment_Reuse = table.Column<int>(type: "INTEGER", nullable: true),
                    Confirmed_SN_TLDv2_LL_13i = table.Column<double>(type: "REAL", nullable: true),
                    RightArmTldAssignment_AssetId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    RightArmTldAssignment_Serial = table.Column<byte[]>(type: "BLOB", nullable: true),
                    RightArmTldAssignment_Reuse = table.Column<int>(type: "INTEGER", nullable: true),
                    Confirmed_SN_TLDv2_RA_13i = table.Column<double>(type: "REAL", nullable: true),
                    RightLegTldAssignment_AssetId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    RightLegTldAssignment_Serial = table.Column<byte[]>(type: "BLOB", nullable: true),
                    RightLegTldAssignment_Reuse = table.Column<int>(type: "INTEGER", nullable: true),
                    Confirmed_SN_TLDv2_RL_13i = table.Column<double>(type: "REAL", nullable: true),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateTimeCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateTimeModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncSchemaCreated = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateSyncSchemaModified = table.Column<byte[]>(type: "BLOB", nullable: true),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Scanner_Name_value = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // ID is the primary key, so SQLite keeps it unique and compares its values
                    // byte by byte.
                    table.PrimaryKey("PK_PassiveDosimetryRecords", x => x.ID);
                    // With Restrict, deleting an Assets row fails while any record's
                    // HeadTldAssignment_AssetId still holds that asset's ID. A null AssetId is not
                    // checked, so an empty head slot needs no matching asset.
                    table.ForeignKey(
                        name: "FK_PassiveDosimetryRecords_Assets_HeadTldAssignment_AssetId",
                        column: x => x.HeadTldAssignment_AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Same Restrict rule for the left arm slot. No unique constraint links the
                    // slots, so two slots or two records may point at the same Assets row.
                    table.ForeignKey(
                        name: "FK_PassiveDosimetryRecords_Assets_LeftArmTldAssignment_AssetId",
                        column: x => x.LeftArmTldAssignment_AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Same Restrict rule for the left leg slot; a null value skips the check.
                    table.ForeignKey(
                        name: "FK_PassiveDosimetryRecords_Assets_LeftLegTldAssignment_AssetId",
                        column: x => x.LeftLegTldAssignment_AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Same Restrict rule for the right arm slot; a null value skips the check.
                    table.ForeignKey(
                        name: "FK_PassiveDosimetryRecords_Assets_RightArmTldAssignment_AssetId",
                        column: x => x.RightArmTldAssignment_AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Same Restrict rule for the right leg slot; a null value skips the check.
                    table.ForeignKey(
                        name: "FK_PassiveDosimetryRecords_Assets_RightLegTldAssignment_AssetId",
                        column: x => x.RightLegTldAssignment_AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // Because UserId is NOT NULL, every record must point at an existing Users
                    // row. Restrict blocks deleting a user who still has records.
                    table.ForeignKey(
                        name: "FK_PassiveDosimetryRecords_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This is a non-unique index on a text timestamp. Filtering and sorting on
            // DateSyncModified compare strings, so the order matches time order only while every
            // value uses the same format and offset.
            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_DateSyncModified",
                table: "PassiveDosimetryRecords",
                column: "DateSyncModified");

            // Each asset column gets its own index. It lets the Restrict check on an Assets
            // delete, and any lookup by asset, find referencing records without scanning the whole
            // table.
            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_HeadTldAssignment_AssetId",
                table: "PassiveDosimetryRecords",
                column: "HeadTldAssignment_AssetId");

            // Index for the left arm asset column, for the same lookup and delete check.
            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_LeftArmTldAssignment_AssetId",
                table: "PassiveDosimetryRecords",
                column: "LeftArmTldAssignment_AssetId");

            // Index for the left leg asset column, for the same lookup and delete check.
            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_LeftLegTldAssignment_AssetId",
                table: "PassiveDosimetryRecords",
                column: "LeftLegTldAssignment_AssetId");

            // Index for the right arm asset column, for the same lookup and delete check.
            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_RightArmTldAssignment_AssetId",
                table: "PassiveDosimetryRecords",
                column: "RightArmTldAssignment_AssetId");

            // Index for the right leg asset column, for the same lookup and delete check.
            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_RightLegTldAssignment_AssetId",
                table: "PassiveDosimetryRecords",
                column: "RightLegTldAssignment_AssetId");

            // This index serves lookups of a user's records and the Restrict check when a Users
            // row is deleted. It is not unique, so one user can have many records.
            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_UserId",
                table: "PassiveDosimetryRecords",
                column: "UserId");
        }
    }
}
