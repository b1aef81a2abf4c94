using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20230713100550_AddServiceResultUser")]
public partial class AddServiceResultUser : Migration {
}
