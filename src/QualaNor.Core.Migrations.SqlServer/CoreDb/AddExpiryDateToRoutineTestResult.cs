using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[MigrationAttribute("20230117120006_AddExpiryDateToRoutineTestResult")]
public partial class AddExpiryDateToRoutineTestResult : Migration
{
}
