#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.Utils;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230328115906_AddLabelPrinters")]
    public partial class AddLabelPrinters : Migration
    {

    }
}
