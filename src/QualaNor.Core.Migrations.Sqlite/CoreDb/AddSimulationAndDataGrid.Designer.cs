using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional
namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20250402085403_AddSimulationAndDataGrid")]
public partial class AddSimulationAndDataGrid : Migration;
#pragma warning restore CA1814 // Prefer jagged arrays over multidimensional
