using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.SensorTypes.RadioactiveSource;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260922123148_AddIssueReturnIdToSensorResultAmendment")]
    public partial class AddIssueReturnIdToSensorResultAmendment : Migration
    {
    }
}
