/*
 * Extends the Assets table with six nullable columns and reverses that change. Up adds two boolean
 * flags stored as SQLite INTEGER and four TEXT columns, and Down drops the same six columns by
 * name. Entity Framework Core runs Up when it applies this migration to the context's database and
 * Down when it rolls the migration back, so the column names in both methods must stay matched.
 */
namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::QualaNor.Core.Database.CoreDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20230228124933_AddAdditionalRadioactiveSourceProperties")]
    public partial class AddAdditionalRadioactiveSourceProperties : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <inheritdoc />
        protected override void Up(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Booleans map to SQLite INTEGER. The column is nullable and has no default, so rows
            // already in the table read null here rather than false.
            migrationBuilder.AddColumn<bool>(
                name: "IsHighActivitySealedSource",
                table: "Assets",
                type: "INTEGER",
                nullable: true);

            migrationBuilder.AddColumn<bool>(
                name: "IsRegistrationRequired",
                table: "Assets",
                type: "INTEGER",
                nullable: true);

            // Although this column is nullable, it carries a default, so SQLite fills every
            // existing row with this text instead of null. Later inserts that give no value also
            // get it.
            migrationBuilder.AddColumn<string>(
                name: "ManufactureDate",
                table: "Assets",
                type: "TEXT",
                nullable: true,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "ManufacturerId",
                table: "Assets",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "Owner",
                table: "Assets",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "RegistrationDetails",
                table: "Assets",
                type: "TEXT",
                nullable: true);
        }

        /// <inheritdoc />
        protected override void Down(global::Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
        {
            // Drops the columns in the same order Up added them, and any data written to these
            // columns is lost on rollback.
            migrationBuilder.DropColumn(
                name: "IsHighActivitySealedSource",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "IsRegistrationRequired",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "ManufactureDate",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "ManufacturerId",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "Owner",
                table: "Assets");

            migrationBuilder.DropColumn(
                name: "RegistrationDetails",
                table: "Assets");
        }
    }
}
