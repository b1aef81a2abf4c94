using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Migration("20230613153043_AddCalibrationDefinitionUploadFields")]
    public partial class AddCalibrationDefinitionUploadFields : Migration
    {
    }
}
