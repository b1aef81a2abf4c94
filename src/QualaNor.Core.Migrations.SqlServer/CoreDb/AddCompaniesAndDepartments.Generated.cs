/*
 * Adds two related tables: Companies, each optionally pointing at an Addresses row, and
 * Departments, each optionally belonging to a company. Up must create Companies first because the
 * Departments foreign key refers to it, and Down drops the tables in the opposite order. Both
 * tables carry the same create, modify, delete and sync date columns and an IsDeleted flag, with
 * non-null dates defaulting to the minimum DateTimeOffset, 0001-01-01 at offset zero.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class AddCompaniesAndDepartments : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Code, ContactName, Name, EmailAddress, Telephone and Url are all unbounded nullable
            // strings with no format rule in the schema, and as nvarchar(max) none of them can be
            // used as an index key.
            migrationBuilder.CreateTable(
                name: "Companies",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    AddressId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Code = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ContactName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    EmailAddress = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    Telephone = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    Url = table.Column<string>(type: "nvarchar(max)", nullable: true)
                },
                constraints: table =>
                {
                    // ID has no default or identity, so every insert must supply the GUID key.
                    table.PrimaryKey("PK_Companies", x => x.ID);
                    // AddressId is nullable, so a company can exist without an address; Restrict
                    // makes deleting an address fail while any company, including one with
                    // IsDeleted set, references it.
                    table.ForeignKey(
                        name: "FK_Companies_Addresses_AddressId",
                        column: x => x.AddressId,
                        principalTable: "Addresses",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // Code and Name are neither unique nor indexed here, so two departments in one company
            // may share a name or code.
            migrationBuilder.CreateTable(
                name: "Departments",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Code = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CompanyId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true)
                },
                constraints: table =>
                {
                    // Like Companies, the key is the caller-supplied GUID ID.
                    table.PrimaryKey("PK_Departments", x => x.ID);
                    // A department with a null CompanyId is allowed; while CompanyId is set,
                    // Restrict stops its company from being deleted, so such departments must be
                    // moved or cleared first.
                    table.ForeignKey(
                        name: "FK_Departments_Companies_CompanyId",
                        column: x => x.CompanyId,
                        principalTable: "Companies",
                        principalColumn: "ID",
                        onDelete: ReferentialAction.Restrict);
                });

            // SQL Server does not index foreign key columns on its own; this index and the next
            // make lookups by address and by company quick and speed the Restrict checks on
            // deletes.
            migrationBuilder.CreateIndex(
                name: "IX_Companies_AddressId",
                table: "Companies",
                column: "AddressId");

            // Finds all departments of one company without scanning Departments.
            migrationBuilder.CreateIndex(
                name: "IX_Departments_CompanyId",
                table: "Departments",
                column: "CompanyId");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Departments goes first because its foreign key references Companies; dropping
            // Companies first would fail while that constraint still exists.
            migrationBuilder.DropTable(
                name: "Departments");

            // Dropping Companies also removes its address foreign key and its index, so no
            // separate steps are needed.
            migrationBuilder.DropTable(
                name: "Companies");
        }
    }
}
