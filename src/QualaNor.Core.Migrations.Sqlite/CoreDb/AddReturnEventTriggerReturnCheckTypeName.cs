/*
 * An EF Core migration adds a nullable ReturnCheckTypeName text column to EventTriggers, then
 * backfills it for existing return triggers. Down removes the column again.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <summary>
    /// Adds ReturnCheckTypeName to EventTriggers and backfills all existing ReturnEventTriggers
    /// with the default SensorResultCheck type.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251030161044_AddReturnEventTriggerReturnCheckTypeName")]
    public partial class AddReturnEventTriggerReturnCheckTypeName : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing rows of every trigger type stay valid without a value.
            migrationBuilder.AddColumn<string>(
                name: "ReturnCheckTypeName",
                table: "EventTriggers",
                type: "TEXT",
                nullable: true);

            // Must run after AddColumn because it writes the new column. Only rows whose
            // EventTriggerType is ReturnEventTrigger get the type name; other rows stay null.
            migrationBuilder.Sql(@"
UPDATE EventTriggers
SET ReturnCheckTypeName = 'QualaNor.Core.DbModels.EventTriggers.ReturnChecks.SensorResultCheck'
WHERE EventTriggerType = 'ReturnEventTrigger';");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the column discards every stored type name, including any written after Up.
            migrationBuilder.DropColumn(
                name: "ReturnCheckTypeName",
                table: "EventTriggers");
        }
    }
}
