/*
 * Gives Users an optional PhotoId linked to Files, creates the UserMedicals table with its
 * indexes, and adds a foreign key from UserQualifications to Users. Down undoes these steps in an
 * order that drops each foreign key before its table or column.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddUserPhotoId : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // PhotoId is nullable, so existing users get null, meaning no photo. A null value is
            // not checked by the foreign key added later.
            migrationBuilder.AddColumn<Guid>(
                name: "PhotoId",
                table: "Users",
                type: "uniqueidentifier",
                nullable: true);

            // The table starts empty. The three DateOnly columns map to SQL date and are non-null
            // with no default, so inserts must supply them. ExamType is stored as a plain int.
            migrationBuilder.CreateTable(
                name: "UserMedicals",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Comment = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DeemedDate = table.Column<DateOnly>(type: "date", nullable: false),
                    ExamType = table.Column<int>(type: "int", nullable: false),
                    ExaminationDate = table.Column<DateOnly>(type: "date", nullable: false),
                    ExaminationExpiryDate = table.Column<DateOnly>(type: "date", nullable: false),
                    FacilityId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    UserId = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // As in the other tables, the Guid key has no database default.
                    table.PrimaryKey("PK_UserMedicals", x => x.ID);
                    // FacilityId is the only foreign key this table declares. It is nullable, and
                    // Restrict blocks deleting a facility that is still referenced.
                    table.ForeignKey(
                        name: "FK_UserMedicals_Facilities_FacilityId",
                        column: x => x.FacilityId,
                        principalTable: "Facilities",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // This index backs the FK_Users_Files_PhotoId key added at the end of Up.
            migrationBuilder.CreateIndex(
                name: "IX_Users_PhotoId",
                table: "Users",
                column: "PhotoId");

            migrationBuilder.CreateIndex(
                name: "IX_UserMedicals_DateSyncModified",
                table: "UserMedicals",
                column: "DateSyncModified");

            migrationBuilder.CreateIndex(
                name: "IX_UserMedicals_FacilityId",
                table: "UserMedicals",
                column: "FacilityId");

            // UserId is required and indexed, but this migration adds no constraint on it.
            migrationBuilder.CreateIndex(
                name: "IX_UserMedicals_UserId",
                table: "UserMedicals",
                column: "UserId");

            // This key is added to the existing UserQualifications table, so it fails if any row
            // there holds a UserId with no matching user.
            migrationBuilder.AddForeignKey(
                name: "FK_UserQualifications_Users_UserId",
                table: "UserQualifications",
                column: "UserId",
                principalTable: "Users",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);

            // This key comes last, after the PhotoId column and its index exist. Restrict means a
            // file used as any user's photo cannot be deleted.
            migrationBuilder.AddForeignKey(
                name: "FK_Users_Files_PhotoId",
                table: "Users",
                column: "PhotoId",
                principalTable: "Files",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Both foreign keys are dropped first, because SQL Server will not drop a column that
            // a constraint still refers to.
            migrationBuilder.DropForeignKey(
                name: "FK_UserQualifications_Users_UserId",
                table: "UserQualifications");

            migrationBuilder.DropForeignKey(
                name: "FK_Users_Files_PhotoId",
                table: "Users");

            // Dropping UserMedicals also removes its indexes and its facility key, along with all
            // its rows.
            migrationBuilder.DropTable(
                name: "UserMedicals");

            // The index has to go before the PhotoId column, because SQL Server refuses to drop a
            // column that an index uses.
            migrationBuilder.DropIndex(
                name: "IX_Users_PhotoId",
                table: "Users");

            migrationBuilder.DropColumn(
                name: "PhotoId",
                table: "Users");
        }
    }
}
