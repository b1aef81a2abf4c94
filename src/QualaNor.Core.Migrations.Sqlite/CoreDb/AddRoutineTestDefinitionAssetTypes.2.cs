#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;

/// <inheritdoc/>
public partial class AddRoutineTestDefinitionAssetTypes : Migration
{
}
