using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.Core.Migrations.SqlServer.CoreDb;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260922123218_AddIssueReturnIdToSensorResultAmendment")]
    public partial class AddIssueReturnIdToSensorResultAmendment : Migration
    {
    }
}
