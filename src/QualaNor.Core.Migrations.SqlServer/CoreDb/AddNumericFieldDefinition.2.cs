using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [global::Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(global::QualaNor.Core.Database.CoreDbContext))]
    [Migration("20250815145944_AddNumericFieldDefinition")]
    public partial class AddNumericFieldDefinition : Migration
    {
    }
}
