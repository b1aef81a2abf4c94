#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230613153646_AddCalibrationDefinitionUploadFields")]
    public partial class AddCalibrationDefinitionUploadFields : Migration
    {
    }
}
