using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20240124103340_AssetCalibrationDueDate")]
    /// <inheritdoc />
    public partial class AssetCalibrationDueDate : Migration
    {
    }
}
