/*
 * Turns the SQLite join tables ActivityQualificationType and ActivityIssueReturnPrompt from
 * pair-keyed link tables into tables with their own BLOB ID primary key, plus created, modified
 * and soft-deletion columns. Up first drops every foreign key and the composite primary keys. It
 * then renames the key columns and their indexes, adds and fills ID and the audit columns, and
 * finally rebuilds the primary keys, indexes and foreign keys under the new names. Down runs the
 * same steps in mirror order to restore the composite keys over the old column names. Both tables
 * go through identical steps, so a change to one table's steps usually needs the same change to
 * the other's.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220704205550_AddExplicitActivityCollections")]
    public partial class AddExplicitActivityCollections : Migration
    {
        /// <summary>
        /// The constraints are dropped first because they are defined on the old column names and
        /// the old composite key. They are re-created only at the end, after the renames and the
        /// new ID column are in place.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // These four drops remove every foreign key on both tables. Each one is added back at
            // the end under a name built from its renamed column.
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

            // The composite keys are dropped here. That was activity plus qualification type, and
            // activity plus prompt. Nothing in this migration adds a unique constraint over either
            // pair, so afterwards the same pair may appear in more than one row.
            migrationBuilder.DropPrimaryKey(
                name: "PK_ActivityQualificationType",
                table: "ActivityQualificationType");

            migrationBuilder.DropPrimaryKey(
                name: "PK_ActivityIssueReturnPrompt",
                table: "ActivityIssueReturnPrompt");

            // A rename keeps the existing values in the column. Only the name changes, from the
            // plural ...ID form to the singular ...Id form.
            migrationBuilder.RenameColumn(
                name: "RequiredQualificationTypesID",
                table: "ActivityQualificationType",
                newName: "QualificationTypeId");

            migrationBuilder.RenameColumn(
                name: "ActivitiesID",
                table: "ActivityQualificationType",
                newName: "ActivityId");

            // The index on the second key column already exists and is only renamed. ActivityId
            // had no index of its own because it led the composite key, so a new index on it is
            // created further down.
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

            migrationBuilder.RenameIndex(
                name: "IX_ActivityIssueReturnPrompt_IssueReturnPromptsID",
                table: "ActivityIssueReturnPrompt",
                newName: "IX_ActivityIssueReturnPrompt_IssueReturnPromptId");

            // ID is added as nullable because existing rows have no value for it. The UPDATE below
            // fills every row, and only then is the column made NOT NULL. Adding it as non-null at
            // once would need a single default, which would give every row the same value and make
            // the later primary key fail.
            migrationBuilder.AddColumn<byte[]>(
                name: "ID",
                table: "ActivityQualificationType",
                type: "BLOB",
                nullable: true);

            // SQLite evaluates randomblob(16) once per row, so each existing row gets its own
            // 16-byte value, the size of a Guid. For example, a table with three rows ends up with
            // three different IDs.
            migrationBuilder.Sql(
                "UPDATE ActivityQualificationType Set ID = randomblob(16)"
            );

            // This must run after the UPDATE. If it ran before, the existing rows would still hold
            // NULL and the NOT NULL change would fail.
            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "ActivityQualificationType",
                nullable: false,
                oldNullable: true);

            // DateCreated and DateModified are NOT NULL, so existing rows need a default. They
            // receive the text form of the earliest DateTimeOffset, year 0001 with zero offset,
            // rather than a real time.
            migrationBuilder.AddColumn<string>(
                name: "DateCreated",
                table: "ActivityQualificationType",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            // DateDeleted has no default, so existing rows get NULL. IsDeleted below defaults to
            // false, which is stored as INTEGER 0, so every existing row starts out not deleted.
            migrationBuilder.AddColumn<string>(
                name: "DateDeleted",
                table: "ActivityQualificationType",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "ActivityQualificationType",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<bool>(
                name: "IsDeleted",
                table: "ActivityQualificationType",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // The second table goes through the same add, fill and tighten sequence, and for the
            // same reason the three steps must stay in this order.
            migrationBuilder.AddColumn<byte[]>(
                name: "ID",
                table: "ActivityIssueReturnPrompt",
                type: "BLOB",
                nullable: true);
            
            migrationBuilder.Sql(
                "UPDATE ActivityIssueReturnPrompt Set ID = randomblob(16)"
            );

            migrationBuilder.AlterColumn<byte[]>(
                name: "ID",
                table: "ActivityIssueReturnPrompt",
                nullable: false,
                oldNullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DateCreated",
                table: "ActivityIssueReturnPrompt",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<string>(
                name: "DateDeleted",
                table: "ActivityIssueReturnPrompt",
                type: "TEXT",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "DateModified",
                table: "ActivityIssueReturnPrompt",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AddColumn<bool>(
                name: "IsDeleted",
                table: "ActivityIssueReturnPrompt",
                type: "INTEGER",
                nullable: false,
                defaultValue: false);

            // The primary keys move onto ID only after it is filled and non-null. Each key keeps
            // its old name, so Down can drop it by the same name.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ActivityQualificationType",
                table: "ActivityQualificationType",
                column: "ID");

            migrationBuilder.AddPrimaryKey(
                name: "PK_ActivityIssueReturnPrompt",
                table: "ActivityIssueReturnPrompt",
                column: "ID");

            // The old composite key began with the activity column, so it served lookups by
            // activity. With the key now on ID alone, these indexes keep ActivityId indexed in
            // both tables.
            migrationBuilder.CreateIndex(
                name: "IX_ActivityQualificationType_ActivityId",
                table: "ActivityQualificationType",
                column: "ActivityId");

            migrationBuilder.CreateIndex(
                name: "IX_ActivityIssueReturnPrompt_ActivityId",
                table: "ActivityIssueReturnPrompt",
                column: "ActivityId");

            // The foreign keys are re-created on the renamed columns. Because of Restrict, a row
            // in issuereturn_Activities, IssueReturnPrompts or QualificationTypes cannot be
            // deleted while a join row points at it. That includes a row marked IsDeleted, since
            // the flag is only a column that the database does not look at.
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

        /// <summary>
        /// Down undoes Up in mirror order: foreign keys, then the ID keys and ActivityId indexes,
        /// then the added columns, then the renames, then the composite keys and foreign keys under
        /// their old names. Dropping ID and the audit columns discards their values. If two rows
        /// share the same activity and qualification type, or the same activity and prompt, the
        /// restored composite key cannot be added.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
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

            migrationBuilder.DropPrimaryKey(
                name: "PK_ActivityQualificationType",
                table: "ActivityQualificationType");

            // This index exists only because of Up. It goes away because the restored composite
            // key leads with the activity column again.
            migrationBuilder.DropIndex(
                name: "IX_ActivityQualificationType_ActivityId",
                table: "ActivityQualificationType");

            migrationBuilder.DropPrimaryKey(
                name: "PK_ActivityIssueReturnPrompt",
                table: "ActivityIssueReturnPrompt");

            migrationBuilder.DropIndex(
                name: "IX_ActivityIssueReturnPrompt_ActivityId",
                table: "ActivityIssueReturnPrompt");

            // The ID column can only be dropped after its primary key, which is why the key drops
            // come earlier.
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

            // The old names must be back before the composite keys and foreign keys below are
            // added, since those calls refer to the old names.
            migrationBuilder.RenameColumn(
                name: "QualificationTypeId",
                table: "ActivityQualificationType",
                newName: "RequiredQualificationTypesID");

            migrationBuilder.RenameColumn(
                name: "ActivityId",
                table: "ActivityQualificationType",
                newName: "ActivitiesID");

            // The second key column's index is only renamed back, matching the rename in Up, so
            // the index and its contents survive a round trip.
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

            // The composite keys list the activity column first, as before this migration, so the
            // key itself again covers lookups by activity.
            migrationBuilder.AddPrimaryKey(
                name: "PK_ActivityQualificationType",
                table: "ActivityQualificationType",
                columns: new[] { "ActivitiesID", "RequiredQualificationTypesID" });

            migrationBuilder.AddPrimaryKey(
                name: "PK_ActivityIssueReturnPrompt",
                table: "ActivityIssueReturnPrompt",
                columns: new[] { "ActivitiesID", "IssueReturnPromptsID" });

            // The foreign keys return under their old names with the same Restrict behaviour, so
            // deleting a referenced activity, prompt or qualification type is blocked while any
            // join row points at it.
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
