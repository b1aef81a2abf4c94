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

            migrationBuilder.AddColumn<bool>(
                name: "AreEventsVisible",
                table: "ViewSettings",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AlterColumn<byte[]>(
                name: "EventTriggerId",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");

            migrationBuilder.AddColumn<string>(
                name: "EventInstructions",
                table: "EventTriggers",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "LogicalOperator",
                table: "EventTriggers",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "ActivityId",
                table: "Events",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<int>(
                name: "EventStatus",
                table: "Events",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            migrationBuilder.AddColumn<string>(
                name: "EventType",
                table: "Events",
                type: "TEXT",
                maxLength: 21,
                nullable: false,
                defaultValue: "TelemetryEvent");

            migrationBuilder.CreateIndex(
                name: "IX_Events_ActivityId",
                table: "Events",
                column: "ActivityId");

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

            migrationBuilder.AddForeignKey(
                name: "FK_Events_Sensors_SensorId",
                table: "Events",
                column: "SensorId",
                principalTable: "Sensors",
                principalColumn: "ID");

            migrationBuilder.AddForeignKey(
                name: "FK_Events_issuereturn_Activities_ActivityId",
                table: "Events",
                column: "ActivityId",
                principalTable: "issuereturn_Activities",
                principalColumn: "ID");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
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

            migrationBuilder.DropForeignKey(
                name: "FK_Events_issuereturn_Activities_ActivityId",
                table: "Events");

            migrationBuilder.DropIndex(
                name: "IX_Events_ActivityId",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "AreEventsVisible",
                table: "ViewSettings");

            migrationBuilder.DropColumn(
                name: "EventInstructions",
                table: "EventTriggers");

            migrationBuilder.DropColumn(
                name: "LogicalOperator",
                table: "EventTriggers");

            migrationBuilder.DropColumn(
                name: "ActivityId",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "EventStatus",
                table: "Events");

            migrationBuilder.DropColumn(
                name: "EventType",
                table: "Events");

            migrationBuilder.AlterColumn<byte[]>(
                name: "EventTriggerId",
                table: "NotificationTargets",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0],
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldNullable: true);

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
