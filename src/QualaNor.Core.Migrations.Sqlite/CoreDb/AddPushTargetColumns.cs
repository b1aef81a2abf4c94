/*
 * Adds two nullable TEXT columns, RecipientName and Topic, to NotificationTargets, and Down drops
 * the same pair, so rolling back discards whatever they held. Neither column depends on the other,
 * so the order of the two steps in Up and Down has no effect on the result.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <summary>
/// Push targets join the notification target hierarchy: their topic and recipient name columns.
/// </summary>
[DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
[Migration("20261101120000_AddPushTargetColumns")]
public partial class AddPushTargetColumns : Migration
{
  /// <inheritdoc />
  protected override void Up(MigrationBuilder migrationBuilder)
  {
    // Nullable with no default, so each row already in the table reads NULL here until something
    // writes a value.
    migrationBuilder.AddColumn<string>(
      name: "RecipientName",
      table: "NotificationTargets",
      type: "TEXT",
      nullable: true);

    migrationBuilder.AddColumn<string>(
      name: "Topic",
      table: "NotificationTargets",
      type: "TEXT",
      nullable: true);
  }

  /// <inheritdoc />
  protected override void Down(MigrationBuilder migrationBuilder)
  {
    migrationBuilder.DropColumn(
      name: "RecipientName",
      table: "NotificationTargets");

    migrationBuilder.DropColumn(
      name: "Topic",
      table: "NotificationTargets");
  }
}
