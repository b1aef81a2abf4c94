namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    using Core.Database;
    using Microsoft.EntityFrameworkCore;
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Migrations;

    [DbContext(typeof(CoreDbContext))]
    [Migration("20240123114337_AddSyncQueue")]
    public partial class AddSyncQueue : Migration
    {
    }
}
