/*
 * Turns zones into a self-referencing tree by giving each zone row an optional parent that points
 * at another row in the same table. Up adds the nullable parent column, indexes it, then ties it
 * to the table's own ID with a foreign key. Down removes these in reverse order.
 */
#region

using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#endregion

// ReSharper disable RedundantNameQualifier

#pragma warning disable 1591

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <summary>
    ///     Represents a generated migration, including the strongly-typed code-behind for managing migration metadata.
    /// </summary>
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230117120017_AddZoneHierarchy")]
    public partial class AddZoneHierarchy : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Nullable, so existing zones get NULL here and become top-level zones without needing
            // a default parent.
            migrationBuilder.AddColumn<Guid>(
                "ParentId",
                "issuereturn_Zones",
                "uniqueidentifier",
                nullable: true);

            migrationBuilder.CreateIndex(
                "IX_issuereturn_Zones_ParentId",
                "issuereturn_Zones",
                "ParentId");

            // With Restrict, deleting a zone that still has child zones is rejected by the
            // database, so children must be moved or deleted first.
            migrationBuilder.AddForeignKey(
                "FK_issuereturn_Zones_issuereturn_Zones_ParentId",
                "issuereturn_Zones",
                "ParentId",
                "issuereturn_Zones",
                principalColumn: "ID",
                onDelete: ReferentialAction.Restrict);
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // The foreign key and index are dropped first because the column cannot be removed
            // while they still reference it.
            migrationBuilder.DropForeignKey(
                "FK_issuereturn_Zones_issuereturn_Zones_ParentId",
                "issuereturn_Zones");

            migrationBuilder.DropIndex(
                "IX_issuereturn_Zones_ParentId",
                "issuereturn_Zones");

            migrationBuilder.DropColumn(
                "ParentId",
                "issuereturn_Zones");
        }
    }
}
