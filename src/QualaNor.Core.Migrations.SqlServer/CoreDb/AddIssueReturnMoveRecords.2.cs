#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <summary>
    /// Class AddIssueReturnMoveRecords.
    /// Implements the <see cref="Migration" />
    /// </summary>
    /// <seealso cref="Migration" />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230127163001_AddIssueReturnMoveRecords")]
    public partial class AddIssueReturnMoveRecords : Migration
    {
    }
}
