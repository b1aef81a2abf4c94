#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [global::Microsoft.EntityFrameworkCore.Migrations.Migration("20230919150522_MakeSensorResultAmendmentAmendedByIdNullable")]
    public partial class MakeSensorResultAmendmentAmendedByIdNullable : global::Microsoft.EntityFrameworkCore.Migrations.Migration
    {
    }
}
