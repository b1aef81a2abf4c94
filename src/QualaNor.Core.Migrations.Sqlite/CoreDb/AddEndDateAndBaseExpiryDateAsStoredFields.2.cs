#pragma warning disable SA1402, SA1649, SA1652, CA1861

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20251028123140_AddEndDateAndBaseExpiryDateAsStoredFields")]
    public partial class AddEndDateAndBaseExpiryDateAsStoredFields : Migration
    {
    }
}
