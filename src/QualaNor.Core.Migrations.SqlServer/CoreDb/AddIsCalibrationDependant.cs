using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20230531152326_AddIsCalibrationDependant")]
public partial class AddIsCalibrationDependant : Migration
{
}
