using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.Json;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20260910144834_MoveSyncCapabilitiesIntoSyncQueueingModule")]
    public partial class MoveSyncCapabilitiesIntoSyncQueueingModule : Migration
    {
    }
}
