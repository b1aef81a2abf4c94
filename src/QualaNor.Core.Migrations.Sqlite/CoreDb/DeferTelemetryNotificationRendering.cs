using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(Database.CoreDbContext))]
    [Migration("20260929150000_DeferTelemetryNotificationRendering")]
    public partial class DeferTelemetryNotificationRendering : Migration
    {
    }
}
