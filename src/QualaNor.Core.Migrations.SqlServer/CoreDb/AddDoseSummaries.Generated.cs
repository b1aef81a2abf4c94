/*
 * Removes the database check that tied Users to DoseLimits and creates DosePeriodSummaries, which
 * holds Hp07 and Hp10 dose totals per user for each period. The foreign key and its index on Users
 * go first. The new table then gets a restricted foreign key to Users and two indexes. Up removes
 * the constraint but leaves the DoseLimitId column and its values in place.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddDoseSummaries : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Without this constraint, Users.DoseLimitId values are no longer checked against
            // DoseLimits. The constraint is dropped before its index so the index is not in use by
            // a foreign key when it is removed.
            migrationBuilder.DropForeignKey(
                name: "FK_Users_DoseLimits_DoseLimitId",
                table: "Users");

            migrationBuilder.DropIndex(
                name: "IX_Users_DoseLimitId",
                table: "Users");

            // PeriodStartDate is a DateOnly stored as SQL date, with no time part. Hp07Dose and
            // Hp10Dose are non-null floats, so every summary row has to carry both totals.
            migrationBuilder.CreateTable(
                name: "DosePeriodSummaries",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Hp07Dose = table.Column<double>(type: "float", nullable: false),
                    Hp10Dose = table.Column<double>(type: "float", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    PeriodStartDate = table.Column<DateOnly>(type: "date", nullable: false),
                    PeriodType = table.Column<int>(type: "int", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    UserId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // ID is the primary key. Nothing here makes a user, period type and start date
                    // combination unique.
                    table.PrimaryKey("PK_DosePeriodSummaries", x => x.ID);
                    // With Restrict, a user cannot be deleted while any summary row still
                    // references them. UserId is non-null, so every summary belongs to a user.
                    table.ForeignKey(
                        name: "FK_DosePeriodSummaries_Users_UserId",
                        column: x => x.UserId,
                        principalTable: "Users",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Supports filtering and ordering summaries by DateSyncModified.
            migrationBuilder.CreateIndex(
                name: "IX_DosePeriodSummaries_DateSyncModified",
                table: "DosePeriodSummaries",
                column: "DateSyncModified");

            // The index is non-unique, so duplicate summaries for one user, period type and start
            // date are allowed. Its leading UserId column also serves the foreign key, so UserId
            // needs no index of its own. A seek can use UserId alone or UserId with PeriodType,
            // for example all monthly rows of one user ordered by PeriodStartDate.
            migrationBuilder.CreateIndex(
                name: "IX_DosePeriodSummaries_UserId_PeriodType_PeriodStartDate",
                table: "DosePeriodSummaries",
                columns: new[] { "UserId", "PeriodType", "PeriodStartDate" });
        }
    }
}
