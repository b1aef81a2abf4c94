/*
 * Reshapes the event schema and adds a ReturnChecks table. Up first drops the three Events foreign
 * keys to Customers, EventTriggers and Facilities. It then changes several EventTriggers,
 * EventTriggerCriteria, NotificationTargets and Events columns, creates ReturnChecks with its
 * indexes, and re-adds the three keys under new names. Last comes a fourth key from the new
 * Events.ReturnResultId column to SensorResults. The order matters: ReturnResultId must exist
 * before its index and key, and ReturnChecks needs SensorTypes to exist for its foreign key.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddReturnEventTriggers : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dropping this key lets it be re-added near the end of Up under the name ending in 1,
            // with Restrict on delete; the CustomerId column itself is never altered in between.
            migrationBuilder.DropForeignKey(
                name: "FK_Events_Customers_CustomerId",
                table: "Events");

            // Same drop-and-recreate pattern for TriggerId; between this drop and the re-add at
            // the end of Up, nothing checks Events rows against EventTriggers.
            migrationBuilder.DropForeignKey(
                name: "FK_Events_EventTriggers_TriggerId",
                table: "Events");

            // Third of the three Events keys rebuilt here; FacilityId is linked to Facilities
            // again just before the new SensorResults key.
            migrationBuilder.DropForeignKey(
                name: "FK_Events_Facilities_FacilityId",
                table: "Events");

            // Relaxing only the null rule keeps every stored EventTriggerId value while allowing
            // NotificationTargets rows with no trigger.
            migrationBuilder.AlterColumn<Guid>(
                name: "EventTriggerId",
                table: "NotificationTargets",
                type: "uniqueidentifier",
                nullable: true,
                oldClrType: typeof(Guid),
                oldType: "uniqueidentifier");

            // Shrinking nvarchar(max) to nvarchar(34) makes SQL Server reject the change if any
            // stored EventTriggerType is longer than 34 characters, so existing data must already
            // fit.
            migrationBuilder.AlterColumn<string>(
                name: "EventTriggerType",
                table: "EventTriggers",
                type: "nvarchar(34)",
                maxLength: 34,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // Nullable, so existing EventTriggers rows take NULL and no default is needed.
            migrationBuilder.AddColumn<string>(
                name: "EventInstructions",
                table: "EventTriggers",
                type: "nvarchar(max)",
                nullable: true);

            // Same 34-character cap for criterion types; a longer stored value makes this alter
            // fail just like the one above.
            migrationBuilder.AlterColumn<string>(
                name: "EventTriggerCriterionType",
                table: "EventTriggerCriteria",
                type: "nvarchar(34)",
                maxLength: 34,
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(max)");

            // Description goes from nullable to required, and an empty string becomes the column
            // default for inserts that omit it.
            migrationBuilder.AlterColumn<string>(
                name: "Description",
                table: "Events",
                type: "nvarchar(max)",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "nvarchar(max)",
                oldNullable: true);

            // Nullable link from an event to a SensorResults row; its index and foreign key come
            // later in Up, once the column exists.
            migrationBuilder.AddColumn<Guid>(
                name: "ReturnResultId",
                table: "Events",
                type: "uniqueidentifier",
                nullable: true);

            // Non-null dates default to 0001-01-01 00:00 +00:00, the minimum DateTimeOffset.
            // MaxDuration is an optional SQL time value, ReturnCheckType is capped at 21
            // characters, and SensorTypeId is required.
            migrationBuilder.CreateTable(
                name: "ReturnChecks",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    MaxDuration = table.Column<TimeSpan>(type: "time", nullable: true),
                    ReturnCheckType = table.Column<string>(type: "nvarchar(21)", maxLength: 21, nullable: false),
                    SensorTypeId = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // The GUID primary key has no database default, so each insert must supply its
                    // ID.
                    table.PrimaryKey("PK_ReturnChecks", x => x.ID);
                    // Restrict blocks deleting a SensorTypes row that any return check still
                    // references; because SensorTypeId is non-null, every return check names a
                    // sensor type.
                    table.ForeignKey(
                        name: "FK_ReturnChecks_SensorTypes_SensorTypeId",
                        column: x => x.SensorTypeId,
                        principalTable: "SensorTypes",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // SQL Server does not index foreign-key columns on its own, so this supports joins on
            // ReturnResultId and the checks made when SensorResults rows are deleted.
            migrationBuilder.CreateIndex(
                name: "IX_Events_ReturnResultId",
                table: "Events",
                column: "ReturnResultId");

            // Lets queries filter or sort ReturnChecks by DateSyncModified without a full scan.
            migrationBuilder.CreateIndex(
                name: "IX_ReturnChecks_DateSyncModified",
                table: "ReturnChecks",
                column: "DateSyncModified");

            // Backs the SensorTypes foreign key above for joins and for the Restrict check on
            // delete.
            migrationBuilder.CreateIndex(
                name: "IX_ReturnChecks_SensorTypeId",
                table: "ReturnChecks",
                column: "SensorTypeId");

            // Re-adds the Customers link dropped at the top, now named with a trailing 1.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_Customers_CustomerId1",
                table: "Events",
                column: "CustomerId",
                principalTable: "Customers",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // TriggerId is linked to EventTriggers again; Restrict means a trigger cannot be
            // deleted while events still point to it.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_EventTriggers_TriggerId1",
                table: "Events",
                column: "TriggerId",
                principalTable: "EventTriggers",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // Re-adds the Facilities link, which closes the drop-and-recreate sequence begun at
            // the start of Up.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_Facilities_FacilityId1",
                table: "Events",
                column: "FacilityId",
                principalTable: "Facilities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // No onDelete is passed here, unlike the three keys above, so the API default NoAction
            // applies; because ReturnResultId is nullable, events without a result are still
            // allowed.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_SensorResults_ReturnResultId",
                table: "Events",
                column: "ReturnResultId",
                principalTable: "SensorResults",
                principalColumn: "ID");
        }
    }
}
