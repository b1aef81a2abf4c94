using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

public partial class AddTelemetryPerformanceImprovements : Migration
{
}
