#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional
#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;
    using QualaNor.Core.Database;

    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251028123218_AddEndDateAndBaseExpiryDateAsStoredFields")]
    public partial class AddEndDateAndBaseExpiryDateAsStoredFields : Migration
    {
    }
}
