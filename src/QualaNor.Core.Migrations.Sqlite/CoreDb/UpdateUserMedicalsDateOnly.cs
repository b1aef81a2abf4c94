/*
 * Moves three date columns of the SQLite UserMedicals table from a string mapping to a DateOnly
 * mapping, with storage staying TEXT throughout. Up switches the mapping on each column and drops
 * its old default, then rewrites the stored values to their date part. Down restores the string
 * mapping and that default on the same three columns.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260426101827_UpdateUserMedicalsDateOnly")]
    public partial class UpdateUserMedicalsDateOnly : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // The storage type stays TEXT, so the existing text values survive this alter for the
            // closing UPDATE to shorten. No new default is given, so the old one is dropped.
            migrationBuilder.AlterColumn<DateOnly>(
                name: "ExaminationExpiryDate",
                table: "UserMedicals",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // Existing rows written in the old date-and-offset form are cut down to their plain
            // date part at the end of Up.
            migrationBuilder.AlterColumn<DateOnly>(
                name: "ExaminationDate",
                table: "UserMedicals",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            migrationBuilder.AlterColumn<DateOnly>(
                name: "DeemedDate",
                table: "UserMedicals",
                type: "TEXT",
                nullable: false,
                oldClrType: typeof(string),
                oldType: "TEXT",
                oldDefaultValue: "0001-01-01 00:00:00+00:00");

            // SQLite substr counts from 1, so characters 1 to 10 keep the yyyy-MM-dd part:
            // "2024-03-05 00:00:00+00:00" becomes "2024-03-05". Values of ten characters or fewer
            // stay as they are.
            migrationBuilder.Sql(
                "UPDATE \"UserMedicals\" SET " +
                "\"ExaminationExpiryDate\" = substr(\"ExaminationExpiryDate\", 1, 10), " +
                "\"ExaminationDate\" = substr(\"ExaminationDate\", 1, 10), " +
                "\"DeemedDate\" = substr(\"DeemedDate\", 1, 10);");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Only the mapping and the default are put back here, and values already cut to ten
            // characters keep that form.
            migrationBuilder.AlterColumn<string>(
                name: "ExaminationExpiryDate",
                table: "UserMedicals",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(DateOnly),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "ExaminationDate",
                table: "UserMedicals",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(DateOnly),
                oldType: "TEXT");

            migrationBuilder.AlterColumn<string>(
                name: "DeemedDate",
                table: "UserMedicals",
                type: "TEXT",
                nullable: false,
                defaultValue: "0001-01-01 00:00:00+00:00",
                oldClrType: typeof(DateOnly),
                oldType: "TEXT");
        }
    }
}
