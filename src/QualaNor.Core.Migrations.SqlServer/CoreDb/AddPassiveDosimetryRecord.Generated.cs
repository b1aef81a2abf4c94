/*
 * Up creates two tables that both reference Users. PassbookRecords holds a book number, inbound
 * and outbound Hp10 dose values, a type code, and who received or sent out the book and when.
 * PassiveDosimetryRecords holds issue data for one user plus five TLD assignment slots (head, both
 * arms, both legs), each with an asset link, dose, ID and status. Both tables are created first,
 * with their keys and restrict-on-delete foreign keys, and the indexes follow. Users and Assets
 * must already exist when Up runs, because the foreign keys point into them.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddPassiveDosimetryRecord : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Non-null timestamps default to 0001-01-01 00:00 at offset zero. ReceivedTime is
            // therefore never NULL: a row inserted without it stores that minimum. SentOutTime
            // stays NULL until it is set. IsDeleted, Type and UserId have no default, so every
            // insert must supply them.
            migrationBuilder.CreateTable(
                name: "PassbookRecords",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    BookNo = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Hp10DoseIn = table.Column<double>(type: "float", nullable: true),
                    Hp10DoseOut = table.Column<double>(type: "float", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    ReceivedById = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    ReceivedTime = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    SentOutById = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SentOutTime = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Type = table.Column<int>(type: "int", nullable: false),
                    UserId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // The primary key on ID is clustered by SQL Server default, so rows are stored
                    // in ID order.
                    table.PrimaryKey("PK_PassbookRecords", x => x.ID);
                    // ReceivedById and SentOutById are nullable, so NULL passes these checks,
                    // while any non-null value must match a Users.ID. Restrict makes deleting a
                    // user fail while any passbook row points at them through any of the three
                    // columns, even a row only marked IsDeleted.
                    table.ForeignKey(
                        name: "FK_PassbookRecords_Users_ReceivedById",
                        column: x => x.ReceivedById,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_PassbookRecords_Users_SentOutById",
                        column: x => x.SentOutById,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // UserId is non-null, so every passbook row must belong to an existing user.
                    table.ForeignKey(
                        name: "FK_PassbookRecords_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // DateIssued and IssuePeriod map DateOnly to date and are required. DateReturned maps
            // a DateTime to the date type, so any time-of-day part is dropped when stored, and
            // NULL there means no value. IsLegal and IssueNumber have no default, so inserts must
            // set them. The five TldAssignment_ groups repeat the same four nullable columns
            // (AssetId, Dose, ID, Status), so a record can leave any slot empty.
            migrationBuilder.CreateTable(
                name: "PassiveDosimetryRecords",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateIssued = table.Column<DateOnly>(type: "date", nullable: false),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateReturned = table.Column<DateTime>(type: "date", nullable: true),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    HeadTldAssignment_AssetId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    HeadTldAssignment_Dose = table.Column<double>(type: "float", nullable: true),
                    HeadTldAssignment_ID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    HeadTldAssignment_Status = table.Column<int>(type: "int", nullable: true),
                    IrrInvestigation = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    IsLegal = table.Column<bool>(type: "bit", nullable: false),
                    IssueNumber = table.Column<int>(type: "int", nullable: false),
                    IssuePeriod = table.Column<DateOnly>(type: "date", nullable: false),
                    LeftArmTldAssignment_AssetId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    LeftArmTldAssignment_Dose = table.Column<double>(type: "float", nullable: true),
                    LeftArmTldAssignment_ID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    LeftArmTldAssignment_Status = table.Column<int>(type: "int", nullable: true),
                    LeftLegTldAssignment_AssetId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    LeftLegTldAssignment_Dose = table.Column<double>(type: "float", nullable: true),
                    LeftLegTldAssignment_ID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    LeftLegTldAssignment_Status = table.Column<int>(type: "int", nullable: true),
                    RightArmTldAssignment_AssetId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    RightArmTldAssignment_Dose = table.Column<double>(type: "float", nullable: true),
                    RightArmTldAssignment_ID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    RightArmTldAssignment_Status = table.Column<int>(type: "int", nullable: true),
                    RightLegTldAssignment_AssetId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    RightLegTldAssignment_Dose = table.Column<double>(type: "float", nullable: true),
                    RightLegTldAssignment_ID = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    RightLegTldAssignment_Status = table.Column<int>(type: "int", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    UserId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_PassiveDosimetryRecords", x => x.ID);
                    // Each slot's AssetId gets its own foreign key to Assets with Restrict. An
                    // asset therefore cannot be deleted while any record references it from any of
                    // the five slots. A NULL AssetId is not checked.
                    table.ForeignKey(
                        name: "FK_PassiveDosimetryRecords_Assets_HeadTldAssignment_AssetId",
                        column: x => x.HeadTldAssignment_AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_PassiveDosimetryRecords_Assets_LeftArmTldAssignment_AssetId",
                        column: x => x.LeftArmTldAssignment_AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_PassiveDosimetryRecords_Assets_LeftLegTldAssignment_AssetId",
                        column: x => x.LeftLegTldAssignment_AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_PassiveDosimetryRecords_Assets_RightArmTldAssignment_AssetId",
                        column: x => x.RightArmTldAssignment_AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    table.ForeignKey(
                        name: "FK_PassiveDosimetryRecords_Assets_RightLegTldAssignment_AssetId",
                        column: x => x.RightLegTldAssignment_AssetId,
                        principalTable: "Assets",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                    // UserId is required and restricted. A user with dosimetry records cannot be
                    // deleted until those rows are removed, including rows only marked IsDeleted.
                    table.ForeignKey(
                        name: "FK_PassiveDosimetryRecords_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // The DateSyncModified indexes on both tables let scans by last sync modification seek
            // instead of reading every row.
            migrationBuilder.CreateIndex(
                name: "IX_PassbookRecords_DateSyncModified",
                table: "PassbookRecords",
                column: "DateSyncModified");

            // SQL Server does not index foreign key columns by itself. These indexes on
            // ReceivedById, SentOutById and UserId serve joins on those columns and the lookup
            // that each Restrict check runs when a user row is deleted.
            migrationBuilder.CreateIndex(
                name: "IX_PassbookRecords_ReceivedById",
                table: "PassbookRecords",
                column: "ReceivedById");

            migrationBuilder.CreateIndex(
                name: "IX_PassbookRecords_SentOutById",
                table: "PassbookRecords",
                column: "SentOutById");

            migrationBuilder.CreateIndex(
                name: "IX_PassbookRecords_UserId",
                table: "PassbookRecords",
                column: "UserId");

            // This follows the same pattern as the passbook indexes: one index on
            // DateSyncModified, then one for each foreign key column.
            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_DateSyncModified",
                table: "PassiveDosimetryRecords",
                column: "DateSyncModified");

            // Each TLD slot gets its own index because each slot's AssetId is a separate foreign
            // key. Deleting an asset has to check all five columns, and each check can seek its
            // own index instead of scanning.
            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_HeadTldAssignment_AssetId",
                table: "PassiveDosimetryRecords",
                column: "HeadTldAssignment_AssetId");

            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_LeftArmTldAssignment_AssetId",
                table: "PassiveDosimetryRecords",
                column: "LeftArmTldAssignment_AssetId");

            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_LeftLegTldAssignment_AssetId",
                table: "PassiveDosimetryRecords",
                column: "LeftLegTldAssignment_AssetId");

            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_RightArmTldAssignment_AssetId",
                table: "PassiveDosimetryRecords",
                column: "RightArmTldAssignment_AssetId");

            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_RightLegTldAssignment_AssetId",
                table: "PassiveDosimetryRecords",
                column: "RightLegTldAssignment_AssetId");

            // UserId scopes a record to one user, so indexing it means per-user queries and the
            // Restrict check on user deletion need not scan the table.
            migrationBuilder.CreateIndex(
                name: "IX_PassiveDosimetryRecords_UserId",
                table: "PassiveDosimetryRecords",
                column: "UserId");
        }
    }
}
