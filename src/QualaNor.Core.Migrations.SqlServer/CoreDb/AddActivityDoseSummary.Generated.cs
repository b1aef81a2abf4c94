/*
 * EF Core migration for SQL Server. It adds nullable Hp07 and Hp10 dose limit columns to
 * issuereturn_Activities and creates the ActivityDoseSummaries table, with sync bookkeeping
 * columns and an index on DateSyncModified. Down reverses these steps in the opposite order,
 * dropping the table before the columns.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddActivityDoseSummary : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing activity rows need no value and are left without a limit.
            migrationBuilder.AddColumn<double>(
                name: "Hp07DoseLimit",
                table: "issuereturn_Activities",
                type: "float",
                nullable: true);

            migrationBuilder.AddColumn<double>(
                name: "Hp10DoseLimit",
                table: "issuereturn_Activities",
                type: "float",
                nullable: true);

            // The four non-nullable date columns default to year 1 with a zero offset, so inserts
            // that omit them still satisfy NOT NULL. The two dose values and IsDeleted have no
            // default and must be supplied.
            migrationBuilder.CreateTable(
                name: "ActivityDoseSummaries",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    ActivityId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    Hp07Dose = table.Column<double>(type: "float", nullable: false),
                    Hp10Dose = table.Column<double>(type: "float", nullable: false),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // ID alone is the primary key; ActivityId is a plain column with no constraint
                    // declared here.
                    table.PrimaryKey("PK_ActivityDoseSummaries", x => x.ID);
                });

            // This is a non-unique index, so many rows may share the same DateSyncModified value.
            migrationBuilder.CreateIndex(
                name: "IX_ActivityDoseSummaries_DateSyncModified",
                table: "ActivityDoseSummaries",
                column: "DateSyncModified");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The table is dropped first, the reverse of Up, and any dose summaries stored in it
            // are lost.
            migrationBuilder.DropTable(
                name: "ActivityDoseSummaries");

            // Dropping these columns discards any dose limits recorded on activities.
            migrationBuilder.DropColumn(
                name: "Hp07DoseLimit",
                table: "issuereturn_Activities");

            migrationBuilder.DropColumn(
                name: "Hp10DoseLimit",
                table: "issuereturn_Activities");
        }
    }
}
