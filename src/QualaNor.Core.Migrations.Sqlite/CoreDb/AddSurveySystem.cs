#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20241115211703_AddSurveySystem")]
    public partial class AddSurveySystem : Migration
    {
        /// <summary>
        /// Runs when the database is migrated back past AddSurveySystem, and undoes the schema
        /// changes that migration made.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // All five Assets constraints are self-references from an Assets column to another
            // Assets row. They are removed here, before their indexes and the columns themselves
            // are dropped further down.
            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_ClosedRadEyeId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_OpenRadEyeId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_Person1DosemeterId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_Person2DosemeterId",
                table: "Assets");

            migrationBuilder.DropForeignKey(
                name: "FK_Assets_Assets_Person3DosemeterId",
                table: "Assets");

            // These two Notifications keys point at RadResponderResponses and SamplePoints. They
            // have to go before those tables are dropped below, or the drops would hit live
            // references.
            migrationBuilder.DropForeignKey(
                name: "FK_Notifications_RadResponderResponses_ResponseId",
                table: "Notifications");

            migrationBuilder.DropForeignKey(
                name: "FK_Notifications_SamplePoints_SamplePointId",
                table: "Notifications");

            // Tables are dropped one by one in this fixed order, with ReferencePoints last, and
            // any rows in them are lost.
            migrationBuilder.DropTable(
                name: "ColorBands");

            migrationBuilder.DropTable(
                name: "ColorBandSensorTypeConfigs");

            migrationBuilder.DropTable(
                name: "MapLayers");

            migrationBuilder.DropTable(
                name: "RadResponderResults");

            migrationBuilder.DropTable(
                name: "SamplePointMeasurements");

            migrationBuilder.DropTable(
                name: "SamplePointRequests");

            migrationBuilder.DropTable(
                name: "SensorStates");

            migrationBuilder.DropTable(
                name: "SystemAlerts");

            migrationBuilder.DropTable(
                name: "ColorBandConfigurations");

            // RadResponderResponses and SamplePoints are dropped only after the Notifications
            // foreign keys that referenced them were removed at the top of this method.
            migrationBuilder.DropTable(
                name: "RadResponderResponses");

            migrationBuilder.DropTable(
                name: "SamplePoints");

            migrationBuilder.DropTable(
                name: "SystemAlertLevels");

            migrationBuilder.DropTable(
                name: "ReferencePoints");

            // The ResponseId and SamplePointId indexes cover columns that are dropped later, so
            // they are removed first. The Status index is dropped too, but its column is left in
            // place.
            migrationBuilder.DropIndex(
                name: "IX_Notifications_ResponseId",
                table: "Notifications");

            migrationBuilder.DropIndex(
                name: "IX_Notifications_SamplePointId",
                table: "Notifications");

            migrationBuilder.DropIndex(
                name: "IX_Notifications_Status",
                table: "Notifications");

            // The Assets indexes cover the five self-referencing columns, which are removed near
            // the end once these indexes and their foreign keys are gone.
            migrationBuilder.DropIndex(
                name: "IX_Assets_ClosedRadEyeId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_OpenRadEyeId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_Person1DosemeterId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_Person2DosemeterId",
                table: "Assets");

            migrationBuilder.DropIndex(
                name: "IX_Assets_Person3DosemeterId",
                table: "Assets");

            // Column removal starts here, and whatever values these columns hold are thrown away
            // with them.
            migrationBuilder.DropColumn(
                name: "AreEventsVisible",
                table: "ViewSettings");

            migrationBuilder.DropColumn(
                name: "AreReferencePointsVisible",
                table: "ViewSettings");

            migrationBuilder.DropColumn(
                name: "VehicleDashboardViewSettings_SelectedMapId",
                table: "ViewSettings");

            migrationBuilder.DropColumn(
                name: "DmcResult_Hp10DoseAlarmThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_Hp10DoseRateAlarmThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_Hp10DoseRateWarningThreshold",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_IsTelemetryEnabled",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_TaskId",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_WearerId",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "DmcResult_WearerName",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "IsAlarmed",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "IsIssued",
                table: "SensorResults");

            migrationBuilder.DropColumn(
                name: "Url",
                table: "NotificationTargets");

            // RequestJson, ResponseId, ResponseJson and SamplePointId leave Notifications.
            // ResponseId and SamplePointId are dropped only after their foreign keys and indexes
            // were removed earlier.
            migrationBuilder.DropColumn(
                name: "RequestJson",
                table: "Notifications");

            migrationBuilder.DropColumn(
                name: "ResponseId",
                table: "Notifications");

            migrationBuilder.DropColumn(
                name: "ResponseJson",
                table: "Notifications");

            migrationBuilder.DropColumn(
                name: "SamplePointId",
                table: "Notifications");

            migrationBuilder.DropColumn(
                name: "EventInstructions",
                table: "EventTriggers");

            migrationBuilder.DropColumn(
                name: "LogicalOperator",
                table: "EventTriggers");

            // AccessToken, SerialEndpoint_Name and ServerUrl are removed from Endpoints. The
            // IsAutoCreateSensorsEnabled column on the same table is changed afterwards rather
            // than dropped.
            migrationBuilder.DropColumn(
                name: "AccessToken",
                table: "Endpoints");

            migrationBuilder.DropColumn(
                name: "SerialEndpoint_Name",
                table: "Endpoints");

            migrationBuilder.DropColumn(
                name: "ServerUrl",
                table: "Endpoints");

            // These are the referencing columns of the five Assets self-referencing keys. They are
            // dropped only now, after both their constraints and their indexes are gone.
            migrationBuilder.DropColumn(
                name: "ClosedRadEyeId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "OpenRadEyeId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "Person1DosemeterId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "Person2DosemeterId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "Person3DosemeterId",
                table: "Assets");

            // Makes the column required again, with false as its default. The old settings record
            // that the forward migration had left it nullable, with the same INTEGER storage type.
            migrationBuilder.AlterColumn<bool>(
                name: "IsAutoCreateSensorsEnabled",
                table: "Endpoints",
                type: "INTEGER",
                nullable: false,
                defaultValue: false,
                oldClrType: typeof(bool),
                oldType: "INTEGER",
                oldNullable: true);

            // Changes the declared type from nvarchar(144) back to TEXT with no length. SQLite
            // gives both declarations text affinity and does not enforce the 144-character limit,
            // so the change is mostly to declared type and model metadata rather than to stored
            // values.
            migrationBuilder.AlterColumn<string>(
                name: "CapabilityType",
                table: "Capabilities",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "nvarchar(144)",
                oldMaxLength: 144);
        }
    }
}
