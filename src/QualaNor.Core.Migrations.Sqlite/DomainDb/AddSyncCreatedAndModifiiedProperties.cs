/*
 * Creates the SQLite "Domains" table when applied and drops it when rolled back, while the paired
 * partial's BuildTargetModel records the model EF Core compares against when scaffolding the next
 * migration. Up builds the whole table in one step, including the four required date columns and
 * the sync source and client id columns. The column types there must match the Designer snapshot,
 * or the next generated migration will try to reconcile the difference.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.DomainDb
{
    /// <inheritdoc />
    public partial class AddSyncCreatedAndModifiiedProperties : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Dates are stored as TEXT strings and booleans as INTEGER. The four non-null date
            // columns get a fixed default string, so an insert that omits them still succeeds.
            // SyncInterval is a nullable TimeSpan also kept as TEXT.
            migrationBuilder.CreateTable(
                name: "Domains",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    DomainName = table.Column<string>(type: "TEXT", nullable: true),
                    StyleSheetUrl = table.Column<string>(type: "TEXT", nullable: true),
                    CertificateMode = table.Column<int>(type: "INTEGER", nullable: false),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    IsDefault = table.Column<bool>(type: "INTEGER", nullable: false),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    LicenseKey = table.Column<string>(type: "TEXT", nullable: true),
                    SyncHostUrl = table.Column<string>(type: "TEXT", nullable: true),
                    SyncHostAccessToken = table.Column<string>(type: "TEXT", nullable: true),
                    SyncInterval = table.Column<TimeSpan>(type: "TEXT", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    ClientSyncId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    RequireHttpsConnection = table.Column<bool>(type: "INTEGER", nullable: false),
                    CertificateSubjectName = table.Column<string>(type: "TEXT", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key is the BLOB ID column, so rows are matched by exact byte
                    // content.
                    table.PrimaryKey("PK_Domains", x => x.ID);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Rolling back removes the entire table, so every Domains row is lost, not only the
            // sync columns.
            migrationBuilder.DropTable(
                name: "Domains");
        }
    }
}
