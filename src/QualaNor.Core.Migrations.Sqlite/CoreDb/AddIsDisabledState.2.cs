#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    using Database;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230325172029_AddIsDisabledState")]
    public partial class AddIsDisabledState : Migration
    {
    }
}
