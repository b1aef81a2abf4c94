using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260519144248_UpdatePassbookRecordCapabilities")]
    public partial class UpdatePassbookRecordCapabilities : Migration
    {
    }
}
