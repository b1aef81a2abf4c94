#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
[Migration("20230214135501_AddMessageToAssetState")]
public partial class AddMessageToAssetState : Migration {
}
