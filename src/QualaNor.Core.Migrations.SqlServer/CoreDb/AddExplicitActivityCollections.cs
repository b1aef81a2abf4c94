/*
 * Turns the two activity join tables, ActivityQualificationType and ActivityIssueReturnPrompt,
 * from tables keyed by their pair of foreign-key columns into tables with their own Guid ID key,
 * created, modified and deleted timestamps and an IsDeleted flag. Up drops the foreign keys and
 * composite primary keys and renames the plural ...ID columns and indexes to singular ...Id names.
 * It then adds the new columns and rebuilds the keys, an activity index and the foreign keys under
 * the new names. Down runs the mirrored steps to restore the composite keys and old names.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20220704205356_AddExplicitActivityCollections")]
    public partial class AddExplicitActivityCollections : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Each foreign key's name carries the old column name, so all four are dropped first
            // and recreated at the end of Up under names built from the renamed columns.
            migrationBuilder.DropForeignKey(
                name: "FK_ActivityIssueReturnPrompt_issuereturn_Activities_ActivitiesID",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropForeignKey(
                name: "FK_ActivityIssueReturnPrompt_IssueReturnPrompts_IssueReturnPromptsID",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropForeignKey(
                name: "FK_ActivityQualificationType_issuereturn_Activities_ActivitiesID",
                table: "ActivityQualificationType");

            migrationBuilder.DropForeignKey(
                name: "FK_ActivityQualificationType_QualificationTypes_RequiredQualificationTypesID",
                table: "ActivityQualificationType");

            // The composite primary keys sit on the columns about to be renamed and are replaced
            // by a key on the new ID column, so they are dropped before any rename or new key.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ActivityQualificationType",
                table: "ActivityQualificationType");

            migrationBuilder.DropPrimaryKey(
                name: "PK_ActivityIssueReturnPrompt",
                table: "ActivityIssueReturnPrompt");

            // Renaming keeps each column's data in place, so every existing pair row survives the
            // migration with its values unchanged.
            migrationBuilder.RenameColumn(
                name: "RequiredQualificationTypesID",
                table: "ActivityQualificationType",
                newName: "QualificationTypeId");

            migrationBuilder.RenameColumn(
                name: "ActivitiesID",
                table: "ActivityQualificationType",
                newName: "ActivityId");

            // The index on the qualification type column is kept and only renamed, because that
            // column stays a foreign key and still needs it.
            migrationBuilder.RenameIndex(
                name: "IX_ActivityQualificationType_RequiredQualificationTypesID",
                table: "ActivityQualificationType",
                newName: "IX_ActivityQualificationType_QualificationTypeId");

            migrationBuilder.RenameColumn(
                name: "IssueReturnPromptsID",
                table: "ActivityIssueReturnPrompt",
                newName: "IssueReturnPromptId");

            migrationBuilder.RenameColumn(
                name: "ActivitiesID",
                table: "ActivityIssueReturnPrompt",
                newName: "ActivityId");

            // As on the qualification table, the prompt column's index is kept and only renamed.
            migrationBuilder.RenameIndex(
                name: "IX_ActivityIssueReturnPrompt_IssueReturnPromptsID",
                table: "ActivityIssueReturnPrompt",
                newName: "IX_ActivityIssueReturnPrompt_IssueReturnPromptId");

            // The column is non-nullable on a table that may already hold rows, so it needs a
            // default. NEWID() is evaluated per row, which gives each existing row its own value,
            // as the primary key added later requires. A constant default would give every
            // existing row the same ID and that key would fail.
            migrationBuilder.AddColumn<Guid>(
                name: "ID",
                table: "ActivityQualificationType",
                type: "uniqueidentifier",
                nullable: false,
                defaultValueSql: "NEWID()");

            // Existing rows get the minimum DateTimeOffset value at offset zero, the same as
            // default(DateTimeOffset), because a non-nullable column must be filled for them.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "ActivityQualificationType",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Nullable, so existing rows get null and no default is needed.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "ActivityQualificationType",
                type: "datetimeoffset",
                nullable: true);

            // Filled for existing rows with the same minimum value as DateCreated.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "ActivityQualificationType",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            // Existing rows start with IsDeleted false.
            migrationBuilder.AddColumn<bool>(
                name: "IsDeleted",
                table: "ActivityQualificationType",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Same per-row NEWID() default as on the qualification table, so existing prompt rows
            // get distinct keys.
            migrationBuilder.AddColumn<Guid>(
                name: "ID",
                table: "ActivityIssueReturnPrompt",
                type: "uniqueidentifier",
                nullable: false,
                defaultValueSql: "NEWID()");

            // The timestamp and flag columns below mirror those added to the qualification table,
            // with the same defaults for existing rows.
            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateCreated",
                table: "ActivityIssueReturnPrompt",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateDeleted",
                table: "ActivityIssueReturnPrompt",
                type: "datetimeoffset",
                nullable: true);

            migrationBuilder.AddColumn<DateTimeOffset>(
                name: "DateModified",
                table: "ActivityIssueReturnPrompt",
                type: "datetimeoffset",
                nullable: false,
                defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0)));

            migrationBuilder.AddColumn<bool>(
                name: "IsDeleted",
                table: "ActivityIssueReturnPrompt",
                type: "bit",
                nullable: false,
                defaultValue: false);

            // Valid only once ID exists and is filled. Because the key now rests on ID alone, the
            // key no longer rejects two rows with the same activity and qualification type.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ActivityQualificationType",
                table: "ActivityQualificationType",
                column: "ID");

            migrationBuilder.AddPrimaryKey(
                name: "PK_ActivityIssueReturnPrompt",
                table: "ActivityIssueReturnPrompt",
                column: "ID");

            // ActivityId used to be the leading column of the composite key and had no index of
            // its own. With the key moved to ID, lookups on ActivityId get a separate index, while
            // the second columns already had indexes that were only renamed above.
            migrationBuilder.CreateIndex(
                name: "IX_ActivityQualificationType_ActivityId",
                table: "ActivityQualificationType",
                column: "ActivityId");

            migrationBuilder.CreateIndex(
                name: "IX_ActivityIssueReturnPrompt_ActivityId",
                table: "ActivityIssueReturnPrompt",
                column: "ActivityId");

            // Restrict makes the database refuse to delete an activity or prompt while join rows
            // still refer to it.
            migrationBuilder.AddForeignKey(
                name: "FK_ActivityIssueReturnPrompt_issuereturn_Activities_ActivityId",
                table: "ActivityIssueReturnPrompt",
                column: "ActivityId",
                principalTable: "issuereturn_Activities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_ActivityIssueReturnPrompt_IssueReturnPrompts_IssueReturnPromptId",
                table: "ActivityIssueReturnPrompt",
                column: "IssueReturnPromptId",
                principalTable: "IssueReturnPrompts",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // The same Restrict rule applies here: an activity or qualification type with join
            // rows cannot be deleted until those rows are removed.
            migrationBuilder.AddForeignKey(
                name: "FK_ActivityQualificationType_issuereturn_Activities_ActivityId",
                table: "ActivityQualificationType",
                column: "ActivityId",
                principalTable: "issuereturn_Activities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_ActivityQualificationType_QualificationTypes_QualificationTypeId",
                table: "ActivityQualificationType",
                column: "QualificationTypeId",
                principalTable: "QualificationTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Down mirrors Up in reverse. The foreign keys go first because their columns are
            // renamed back, then the ID-based keys and the activity indexes, then the added
            // columns.
            migrationBuilder.DropForeignKey(
                name: "FK_ActivityIssueReturnPrompt_issuereturn_Activities_ActivityId",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropForeignKey(
                name: "FK_ActivityIssueReturnPrompt_IssueReturnPrompts_IssueReturnPromptId",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropForeignKey(
                name: "FK_ActivityQualificationType_issuereturn_Activities_ActivityId",
                table: "ActivityQualificationType");

            migrationBuilder.DropForeignKey(
                name: "FK_ActivityQualificationType_QualificationTypes_QualificationTypeId",
                table: "ActivityQualificationType");

            // The primary key on ID must be dropped before the ID column it rests on can be
            // dropped below.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ActivityQualificationType",
                table: "ActivityQualificationType");

            // The ActivityId index is dropped because the restored composite key, led by the
            // activity column, covers that lookup again.
            migrationBuilder.DropIndex(
                name: "IX_ActivityQualificationType_ActivityId",
                table: "ActivityQualificationType");

            // As on the qualification table, the ID key is dropped before its column, and the
            // activity index goes with it.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ActivityIssueReturnPrompt",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropIndex(
                name: "IX_ActivityIssueReturnPrompt_ActivityId",
                table: "ActivityIssueReturnPrompt");

            // Dropping these columns discards their values. IDs, timestamps and flags set since Up
            // are lost, and rows flagged as deleted stay in the table as ordinary rows.
            migrationBuilder.DropColumn(
                name: "ID",
                table: "ActivityQualificationType");

            migrationBuilder.DropColumn(
                name: "DateCreated",
                table: "ActivityQualificationType");

            migrationBuilder.DropColumn(
                name: "DateDeleted",
                table: "ActivityQualificationType");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "ActivityQualificationType");

            migrationBuilder.DropColumn(
                name: "IsDeleted",
                table: "ActivityQualificationType");

            migrationBuilder.DropColumn(
                name: "ID",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropColumn(
                name: "DateCreated",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropColumn(
                name: "DateDeleted",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropColumn(
                name: "DateModified",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropColumn(
                name: "IsDeleted",
                table: "ActivityIssueReturnPrompt");

            // Columns are renamed back before the composite keys are added, since those keys name
            // the old columns.
            migrationBuilder.RenameColumn(
                name: "QualificationTypeId",
                table: "ActivityQualificationType",
                newName: "RequiredQualificationTypesID");

            migrationBuilder.RenameColumn(
                name: "ActivityId",
                table: "ActivityQualificationType",
                newName: "ActivitiesID");

            // Only the name changes back; the index itself was never rebuilt by Up.
            migrationBuilder.RenameIndex(
                name: "IX_ActivityQualificationType_QualificationTypeId",
                table: "ActivityQualificationType",
                newName: "IX_ActivityQualificationType_RequiredQualificationTypesID");

            migrationBuilder.RenameColumn(
                name: "IssueReturnPromptId",
                table: "ActivityIssueReturnPrompt",
                newName: "IssueReturnPromptsID");

            migrationBuilder.RenameColumn(
                name: "ActivityId",
                table: "ActivityIssueReturnPrompt",
                newName: "ActivitiesID");

            migrationBuilder.RenameIndex(
                name: "IX_ActivityIssueReturnPrompt_IssueReturnPromptId",
                table: "ActivityIssueReturnPrompt",
                newName: "IX_ActivityIssueReturnPrompt_IssueReturnPromptsID");

            // Restoring the composite key needs each activity and qualification type pair to occur
            // once. If rows added since Up repeat a pair, this step fails.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ActivityQualificationType",
                table: "ActivityQualificationType",
                columns: new[] { "ActivitiesID", "RequiredQualificationTypesID" });

            // The same uniqueness holds for each activity and prompt pair; repeated pairs added
            // since Up make this step fail.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ActivityIssueReturnPrompt",
                table: "ActivityIssueReturnPrompt",
                columns: new[] { "ActivitiesID", "IssueReturnPromptsID" });

            // The foreign keys are recreated last under their old names, once the columns they use
            // carry those names again, with the same Restrict delete rule as in Up.
            migrationBuilder.AddForeignKey(
                name: "FK_ActivityIssueReturnPrompt_issuereturn_Activities_ActivitiesID",
                table: "ActivityIssueReturnPrompt",
                column: "ActivitiesID",
                principalTable: "issuereturn_Activities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_ActivityIssueReturnPrompt_IssueReturnPrompts_IssueReturnPromptsID",
                table: "ActivityIssueReturnPrompt",
                column: "IssueReturnPromptsID",
                principalTable: "IssueReturnPrompts",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_ActivityQualificationType_issuereturn_Activities_ActivitiesID",
                table: "ActivityQualificationType",
                column: "ActivitiesID",
                principalTable: "issuereturn_Activities",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            migrationBuilder.AddForeignKey(
                name: "FK_ActivityQualificationType_QualificationTypes_RequiredQualificationTypesID",
                table: "ActivityQualificationType",
                column: "RequiredQualificationTypesID",
                principalTable: "QualificationTypes",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }
    }
}
