/*
 * Creates the Domains table, one row per domain, with its names, stylesheet URL, certificate and
 * HTTPS options and license key. Each row also holds a group of sync settings: host URL, access
 * token, certificate thumbprint, connection state and dates, interval, client ID, offline flag,
 * mode and queue status. The same row carries creation, modification, sync-source and soft-delete
 * columns, and Down simply drops the table.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.DomainDb
{
    /// <inheritdoc />
    public partial class InitialDomain : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every string column is nvarchar(max) and nullable, and SQL Server cannot use
            // nvarchar(max) as an index key, so DomainName and the others cannot be indexed until
            // given a bounded length. SyncInterval is stored as time, which holds only values from
            // 00:00:00 up to just under 24 hours, so a TimeSpan of 1.00:00:00 or a negative one
            // cannot be saved. Nothing here ensures that only one row has IsDefault set.
            migrationBuilder.CreateTable(
                name: "Domains",
                columns: table => new
                {
                    ID = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Name = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    DomainName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    StyleSheetUrl = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    CertificateMode = table.Column<int>(type: "int", nullable: false),
                    CertificateSubjectName = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    RequireHttpsConnection = table.Column<bool>(type: "bit", nullable: false),
                    IsDefault = table.Column<bool>(type: "bit", nullable: false),
                    LicenseKey = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncHostUrl = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    ClientToHostConnectionState = table.Column<int>(type: "int", nullable: true),
                    HostDateDisconnected = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    HostDateConnected = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true),
                    SyncHostAccessToken = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncHostCertificateThumbprint = table.Column<string>(type: "nvarchar(max)", nullable: true),
                    SyncInterval = table.Column<TimeSpan>(type: "time", nullable: true),
                    ClientSyncId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsClientOffline = table.Column<bool>(type: "bit", nullable: false),
                    SyncMode = table.Column<int>(type: "int", nullable: false),
                    FullSyncQueueStatus = table.Column<int>(type: "int", nullable: false),
                    DateCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncCreated = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    DateSyncModified = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: false, defaultValue: new DateTimeOffset(new DateTime(1, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified), new TimeSpan(0, 0, 0, 0, 0))),
                    SyncSourceCreatedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    SyncSourceModifiedId = table.Column<Guid>(type: "uniqueidentifier", nullable: true),
                    IsDeleted = table.Column<bool>(type: "bit", nullable: false),
                    DateDeleted = table.Column<DateTimeOffset>(type: "datetimeoffset", nullable: true)
                },
                constraints: table =>
                {
                    // The primary key on ID is the only constraint and index this table gets.
                    table.PrimaryKey("PK_Domains", x => x.ID);
                });
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping the table deletes every stored domain row with it.
            migrationBuilder.DropTable(
                name: "Domains");
        }
    }
}
