/*
 * Recreates the four foreign keys from Events to Customers, EventTriggers, Facilities and Sensors,
 * makes DateClosed required, and adds DateSyncModified indexes on EventTriggers,
 * EventTriggerCriteria and Events. Up drops the old constraints first and re-adds them last. Three
 * come back under new names ending in 1, and the SensorId constraint keeps its old name but loses
 * Restrict. Down mirrors these steps: it drops the new constraints, drops the indexes, makes
 * DateClosed nullable again and restores the original four constraints with Restrict.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddDosimetryEvents : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old constraints are removed before any new one is added, so each of the four
            // columns ends with a single foreign key. Re-adding FK_Events_Sensors_SensorId under
            // an unchanged name also requires the old one to be gone.
            migrationBuilder.DropForeignKey(
                name: "FK_Events_Customers_CustomerId",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_EventTriggers_TriggerId",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_Facilities_FacilityId",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_Sensors_SensorId",
                table: "Events");

            // DateClosed becomes non-null, and the given default is supplied whenever a row omits
            // it. The old* arguments describe the nullable TEXT column it was, which Down
            // restores.
            migrationBuilder.AlterColumn<string>(
                name: "DateClosed",
                table: "Events",
                type: "TEXT",
                nullable: false,
                defaultValue: "",
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldNullable: true);

            // These sync indexes cover three tables. Down removes them explicitly because it drops
            // no table.
            migrationBuilder.CreateIndex(
                name: "IX_EventTriggers_DateSyncModified",
                table: "EventTriggers",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_EventTriggerCriteria_DateSyncModified",
                table: "EventTriggerCriteria",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_Events_DateSyncModified",
                table: "Events",
                column: "DateSyncModified");

            // This constraint has the same column, principal and Restrict action as the dropped
            // FK_Events_Customers_CustomerId; only the name differs. The next two constraints
            // follow the same pattern for TriggerId and FacilityId.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_Customers_CustomerId1",
                table: "Events",
                column: "CustomerId",
                principalTable: "Customers",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Events_EventTriggers_TriggerId1",
                table: "Events",
                column: "TriggerId",
                principalTable: "EventTriggers",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Events_Facilities_FacilityId1",
                table: "Events",
                column: "FacilityId",
                principalTable: "Facilities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // This constraint keeps its old name but passes no onDelete, so it takes the builder's
            // default action instead of Restrict. Down restores the Restrict version.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_Sensors_SensorId",
                table: "Events",
                column: "SensorId",
                principalTable: "Sensors",
                principalColumn: "ID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down first removes every constraint Up added, using the new names, before it changes
            // the column or restores the old constraints.
            migrationBuilder.DropForeignKey(
                name: "FK_Events_Customers_CustomerId1",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_EventTriggers_TriggerId1",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_Facilities_FacilityId1",
                table: "Events");

            migrationBuilder.DropForeignKey(
                name: "FK_Events_Sensors_SensorId",
                table: "Events");

            migrationBuilder.DropIndex(
                name: "IX_EventTriggers_DateSyncModified",
                table: "EventTriggers");

            migrationBuilder.DropIndex(
                name: "IX_EventTriggerCriteria_DateSyncModified",
                table: "EventTriggerCriteria");

            migrationBuilder.DropIndex(
                name: "IX_Events_DateSyncModified",
                table: "Events");

            // DateClosed goes back to nullable TEXT with no default. Values written while the
            // column was required stay as they are.
            migrationBuilder.AlterColumn<string>(
                name: "DateClosed",
                table: "Events",
                type: "TEXT",
                nullable: true,
                oldClrType: typeof(string),
                oldType: "TEXT");

            // These calls restore the original constraint names, each with Restrict, including the
            // SensorId constraint that Up had re-created without it.
            migrationBuilder.AddForeignKey(
                name: "FK_Events_Customers_CustomerId",
                table: "Events",
                column: "CustomerId",
                principalTable: "Customers",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Events_EventTriggers_TriggerId",
                table: "Events",
                column: "TriggerId",
                principalTable: "EventTriggers",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Events_Facilities_FacilityId",
                table: "Events",
                column: "FacilityId",
                principalTable: "Facilities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Events_Sensors_SensorId",
                table: "Events",
                column: "SensorId",
                principalTable: "Sensors",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
