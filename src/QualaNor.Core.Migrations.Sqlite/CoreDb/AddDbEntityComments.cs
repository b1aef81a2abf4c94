using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

[DbContext(typeof(CoreDbContext))]
[Migration("20230117120009_AddDbEntityComments")]
public partial class AddDbEntityComments : Migration {}
