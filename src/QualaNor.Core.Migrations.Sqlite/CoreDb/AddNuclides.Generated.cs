/*
 * Creates the Nuclides table, with name, symbol and half-life columns plus the same soft-delete
 * and sync columns as Notifications, and an index on DateSyncModified. Down drops the table.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddNuclides : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // HalfLife is a required TimeSpan stored as TEXT that defaults to zero. HalfLife_ID,
            // HalfLife_Quantity and HalfLife_Unit are nullable columns beside it, with the unit
            // defaulting to 2. HalfLife_ID is a Guid stored as TEXT, even though the table's own
            // ID is a BLOB. The constraints block is empty because the primary key is declared
            // inline through the Sqlite annotations and the table has no foreign keys.
            migrationBuilder.CreateTable(
                name: "Nuclides",
                columns: table => new
                {
                    ID = table.Column<byte[]>(type: "BLOB", nullable: false)
                        .Annotation("Sqlite:InlinePrimaryKey", true)
                        .Annotation("Sqlite:InlinePrimaryKeyName", "PK_Nuclides"),
                    DateCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateDeleted = table.Column<string>(type: "TEXT", nullable: true),
                    DateModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncCreated = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    DateSyncModified = table.Column<string>(type: "TEXT", nullable: false, defaultValue: "0001-01-01 00:00:00+00:00"),
                    HalfLife = table.Column<TimeSpan>(type: "TEXT", nullable: false, defaultValue: new TimeSpan(0, 0, 0, 0, 0)),
                    HalfLife_ID = table.Column<Guid>(type: "TEXT", nullable: true),
                    HalfLife_Quantity = table.Column<double>(type: "REAL", nullable: true),
                    HalfLife_Unit = table.Column<int>(type: "INTEGER", nullable: true, defaultValue: 2),
                    IsDeleted = table.Column<bool>(type: "INTEGER", nullable: false),
                    Name = table.Column<string>(type: "TEXT", nullable: true),
                    Symbol = table.Column<string>(type: "TEXT", nullable: true),
                    SyncSourceCreatedId = table.Column<byte[]>(type: "BLOB", nullable: true),
                    SyncSourceModifiedId = table.Column<byte[]>(type: "BLOB", nullable: true)
                },
                constraints: table =>
                {
                });

            // DateSyncModified is NOT NULL with a default, so every row has a value in this index.
            migrationBuilder.CreateIndex(
                name: "IX_Nuclides_DateSyncModified",
                table: "Nuclides",
                column: "DateSyncModified");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table removes its index as well.
            migrationBuilder.DropTable(
                name: "Nuclides");
        }
    }
}
