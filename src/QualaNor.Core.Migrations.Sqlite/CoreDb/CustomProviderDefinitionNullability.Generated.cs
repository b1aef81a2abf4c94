/*
 * Up makes CustomProviderDefinitions.SensorTypeId required and CustomerId optional, and Down swaps
 * both back. Each AlterColumn records the old type and nullability so the operation can be
 * reversed. SQLite cannot change a column's nullability in place, so EF Core's SQLite provider
 * applies these changes by rebuilding the table and copying its rows.
 */
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <summary>
    /// CustomSensorTypes made CustomProviderDefinitions.CustomerId NOT NULL and SensorTypeId nullable, while
    /// the model (and the snapshot) has a definition without customer and always with a sensor type.
    /// </summary>
    public partial class CustomProviderDefinitionNullability : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // SensorTypeId becomes NOT NULL here, so a default is declared for the rebuilt column
            // definition. oldNullable true records the state Down returns to.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorTypeId",
                table: "CustomProviderDefinitions",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0],
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldNullable: true);

            // CustomerId only loosens to nullable here, so no default is needed. Existing customer
            // ids are copied unchanged during the rebuild.
            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "CustomProviderDefinitions",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back loosens SensorTypeId first. No default is needed because NULL becomes
            // allowed again.
            migrationBuilder.AlterColumn<byte[]>(
                name: "SensorTypeId",
                table: "CustomProviderDefinitions",
                type: "BLOB",
                nullable: true,
                oldClrType: typeof(byte[]),
                oldType: "BLOB");

            // On rollback CustomerId becomes NOT NULL again, which is why the restored definition
            // declares a default.
            migrationBuilder.AlterColumn<byte[]>(
                name: "CustomerId",
                table: "CustomProviderDefinitions",
                type: "BLOB",
                nullable: false,
                defaultValue: new byte[0],
                oldClrType: typeof(byte[]),
                oldType: "BLOB",
                oldNullable: true);
        }
    }
}
