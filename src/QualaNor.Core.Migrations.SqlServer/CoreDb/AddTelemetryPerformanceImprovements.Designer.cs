using Microsoft.EntityFrameworkCore.Migrations;

// ReSharper disable UseCollectionExpression

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20260203134204_AddTelemetryPerformanceImprovements")]
    public partial class AddTelemetryPerformanceImprovements : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
