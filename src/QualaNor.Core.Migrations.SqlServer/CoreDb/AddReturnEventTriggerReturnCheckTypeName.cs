/*
 * Adds a nullable text column ReturnCheckTypeName to EventTriggers and fills it for existing
 * return triggers, while Down drops it again.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251030161111_AddReturnEventTriggerReturnCheckTypeName")]
    public partial class AddReturnEventTriggerReturnCheckTypeName : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows take the column without a default, and triggers of other
            // types keep null.
            migrationBuilder.AddColumn<string>(
                name: "ReturnCheckTypeName",
                table: "EventTriggers",
                type: "nvarchar(max)",
                nullable: true);

            // Must run after AddColumn, since the column has to exist. Only rows whose
            // EventTriggerType is 'ReturnEventTrigger' get the fixed type name.
            migrationBuilder.Sql(@"
UPDATE EventTriggers
SET ReturnCheckTypeName = 'QualaNor.Core.DbModels.EventTriggers.ReturnChecks.SensorResultCheck'
WHERE EventTriggerType = 'ReturnEventTrigger';");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Any stored type names are lost, and reapplying Up restores only the fixed value.
            migrationBuilder.DropColumn(
                name: "ReturnCheckTypeName",
                table: "EventTriggers");
        }
    }
}
