/*
 * Reshapes the Users and DoseLimits tables so that a user can reference up to four dose limits
 * instead of one. The single DoseLimitId column is renamed to YearDoseLimitId. Three nullable day,
 * month and quarter references are added, each with an index and a Restrict foreign key.
 * DoseLimits gains the Period and PeriodStartTime columns. Up makes these changes, and Down undoes
 * them in reverse. BuildTargetModel in the designer half of this partial class records the schema
 * that Up leaves behind.
 */
#pragma warning disable
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddDoseLimitProperties : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The old constraint is named after DoseLimitId, so it is dropped before the rename.
            // It comes back as FK_Users_DoseLimits_YearDoseLimitId at the end of Up.
            migrationBuilder.DropForeignKey(
                name: "FK_Users_DoseLimits_DoseLimitId",
                table: "Users");

            // Renaming the column, rather than dropping it and adding a new one, keeps each user's
            // existing dose-limit reference as their yearly limit.
            migrationBuilder.RenameColumn(
                name: "DoseLimitId",
                table: "Users",
                newName: "YearDoseLimitId");

            // The index follows the column rename so that its name matches the YearDoseLimitId
            // index in the target model.
            migrationBuilder.RenameIndex(
                name: "IX_Users_DoseLimitId",
                table: "Users",
                newName: "IX_Users_YearDoseLimitId");

            // The new reference columns are nullable, so existing users need no value. A user with
            // no limit for a period keeps null there.
            migrationBuilder.AddColumn<byte[]>(
                name: "DayDoseLimitId",
                table: "Users",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "MonthDoseLimitId",
                table: "Users",
                type: "BLOB",
                nullable: true);

            migrationBuilder.AddColumn<byte[]>(
                name: "QuarterDoseLimitId",
                table: "Users",
                type: "BLOB",
                nullable: true);

            // Period is non-nullable, so every existing DoseLimits row receives 0.
            migrationBuilder.AddColumn<int>(
                name: "Period",
                table: "DoseLimits",
                type: "INTEGER",
                nullable: false,
                defaultValue: 0);

            // PeriodStartTime is nullable text, so existing rows are left empty.
            migrationBuilder.AddColumn<string>(
                name: "PeriodStartTime",
                table: "DoseLimits",
                type: "TEXT",
                nullable: true);

            // These three indexes match the HasIndex calls that BuildTargetModel declares on
            // Users.
            migrationBuilder.CreateIndex(
                name: "IX_Users_DayDoseLimitId",
                table: "Users",
                column: "DayDoseLimitId");

            migrationBuilder.CreateIndex(
                name: "IX_Users_MonthDoseLimitId",
                table: "Users",
                column: "MonthDoseLimitId");

            migrationBuilder.CreateIndex(
                name: "IX_Users_QuarterDoseLimitId",
                table: "Users",
                column: "QuarterDoseLimitId");

            // With Restrict, the database refuses to delete a DoseLimits row while any of the four
            // user columns still points to it.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_DoseLimits_DayDoseLimitId",
                table: "Users",
                column: "DayDoseLimitId",
                principalTable: "DoseLimits",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Users_DoseLimits_MonthDoseLimitId",
                table: "Users",
                column: "MonthDoseLimitId",
                principalTable: "DoseLimits",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Users_DoseLimits_QuarterDoseLimitId",
                table: "Users",
                column: "QuarterDoseLimitId",
                principalTable: "DoseLimits",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_Users_DoseLimits_YearDoseLimitId",
                table: "Users",
                column: "YearDoseLimitId",
                principalTable: "DoseLimits",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <summary>
        /// Any values held in the day, month and quarter columns, and in Period and
        /// PeriodStartTime, are lost on rollback. Only the yearly reference survives.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Foreign keys and indexes are removed before the columns they cover are dropped.
            migrationBuilder.DropForeignKey(
                name: "FK_Users_DoseLimits_DayDoseLimitId",
                table: "Users");

            migrationBuilder.DropForeignKey(
                name: "FK_Users_DoseLimits_MonthDoseLimitId",
                table: "Users");

            migrationBuilder.DropForeignKey(
                name: "FK_Users_DoseLimits_QuarterDoseLimitId",
                table: "Users");

            migrationBuilder.DropForeignKey(
                name: "FK_Users_DoseLimits_YearDoseLimitId",
                table: "Users");

            migrationBuilder.DropIndex(
                name: "IX_Users_DayDoseLimitId",
                table: "Users");

            migrationBuilder.DropIndex(
                name: "IX_Users_MonthDoseLimitId",
                table: "Users");

            migrationBuilder.DropIndex(
                name: "IX_Users_QuarterDoseLimitId",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "DayDoseLimitId",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "MonthDoseLimitId",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "QuarterDoseLimitId",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "Period",
                table: "DoseLimits");

            migrationBuilder.DropColumn(
                name: "PeriodStartTime",
                table: "DoseLimits");

            // The yearly column becomes the single DoseLimitId again, and its index is renamed
            // back to match.
            migrationBuilder.RenameColumn(
                name: "YearDoseLimitId",
                table: "Users",
                newName: "DoseLimitId");

            migrationBuilder.RenameIndex(
                name: "IX_Users_YearDoseLimitId",
                table: "Users",
                newName: "IX_Users_DoseLimitId");

            // This restores the original constraint name, which a later run of Up expects to find
            // and drop.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_DoseLimits_DoseLimitId",
                table: "Users",
                column: "DoseLimitId",
                principalTable: "DoseLimits",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
#pragma warning restore
