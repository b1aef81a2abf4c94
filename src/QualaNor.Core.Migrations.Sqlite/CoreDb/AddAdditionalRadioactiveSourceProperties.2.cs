#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230228124933_AddAdditionalRadioactiveSourceProperties")]
    public partial class AddAdditionalRadioactiveSourceProperties : Migration
    {
    }
}

#pragma warning restore CA1814 // Prefer jagged arrays over multidimensional
