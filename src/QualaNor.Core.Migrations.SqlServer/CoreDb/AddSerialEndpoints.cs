#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using QualaNor.Core.Migrations.SqlServer.CoreDb;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb {
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230905112817_AddSerialEndpoints")]
    public partial class AddSerialEndpoints : Migration {
    }
}
