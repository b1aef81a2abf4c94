using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb {
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230504135850_AddUserToChangeHistoryEntry")]
    public partial class AddUserToChangeHistoryEntry : Migration {
    }
}
