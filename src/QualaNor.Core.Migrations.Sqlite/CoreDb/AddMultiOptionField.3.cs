namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

using System.Diagnostics.CodeAnalysis;

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

/// <inheritdoc />
[DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
[Migration("20251024101942_AddMultiOptionField")]
[SuppressMessage("ReSharper", "all")]
public partial class AddMultiOptionField : Migration {
}
