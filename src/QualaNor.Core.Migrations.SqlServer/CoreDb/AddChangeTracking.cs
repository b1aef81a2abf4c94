/*
 * An Entity Framework Core schema migration for the core database context: Up adds two non-null
 * integer counters to SyncOccurrences and creates the ChangeHistory table, and Down undoes the
 * same steps in reverse order.
 */
#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
[Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
[Microsoft.EntityFrameworkCore.Migrations.Migration("20220630184547_AddChangeTracking")]
public partial class AddChangeTracking : Microsoft.EntityFrameworkCore.Migrations.Migration
{
    /// <inheritdoc />
    protected override void Up(
        Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
    {
        // Because the column is non-null, the default of 0 is written into every row already in
        // SyncOccurrences when the column is added.
        migrationBuilder.AddColumn<int>(
            name: "RequestDeleteCount",
            table: "SyncOccurrences",
            type: "int",
            nullable: false,
            defaultValue: 0);

        // The response counter gets the same treatment, so existing rows also start at 0 here.
        migrationBuilder.AddColumn<int>(
            name: "ResponseDeleteCount",
            table: "SyncOccurrences",
            type: "int",
            nullable: false,
            defaultValue: 0);

        // The non-null datetimeoffset columns default to the year-1 minimum value at zero offset,
        // so an insert that omits them stores that value instead of failing; UploadedAt alone
        // stays null until set.
        migrationBuilder.CreateTable(
            name: "ChangeHistory",
            columns: table => new
            {
                ID = table.Column<System.Guid>(type: "uniqueidentifier", nullable: false),
                PreviousSyncOccurrenceId = table.Column<System.Guid>(type: "uniqueidentifier", nullable: false),
                RequestFinishedAt = table.Column<int>(type: "int", nullable: false),
                RequestStartedAt = table.Column<System.DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new System.DateTimeOffset(new System.DateTime(1, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Unspecified), new System.TimeSpan(0, 0, 0, 0, 0))),
                RequestUrl = table.Column<string>(type: "nvarchar(max)", nullable: true),
                CreatedAt = table.Column<System.DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new System.DateTimeOffset(new System.DateTime(1, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Unspecified), new System.TimeSpan(0, 0, 0, 0, 0))),
                ResponseFinishedAt = table.Column<System.DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new System.DateTimeOffset(new System.DateTime(1, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Unspecified), new System.TimeSpan(0, 0, 0, 0, 0))),
                WasUploaded = table.Column<bool>(type: "bit", nullable: false),
                UploadedAt = table.Column<System.DateTimeOffset>(type: "datetimeoffset", nullable: true, defaultValue: null),
            },
            constraints: table =>
            {
                // The primary key is ID alone; the table declares no other constraint or index.
                table.PrimaryKey("PK_ChangeHistory", x => x.ID);
            });
    }

    /// <inheritdoc />
    protected override void Down(
        Microsoft.EntityFrameworkCore.Migrations.MigrationBuilder migrationBuilder)
    {
        // Dropping the table discards all of its rows, so rolling back loses any recorded history.
        migrationBuilder.DropTable(
            name: "ChangeHistory");

        // Dropping the column removes the stored counts with it, leaving SyncOccurrences as it was
        // before Up.
        migrationBuilder.DropColumn(
            name: "RequestDeleteCount",
            table: "SyncOccurrences");

        migrationBuilder.DropColumn(
            name: "ResponseDeleteCount",
            table: "SyncOccurrences");
    }
}
