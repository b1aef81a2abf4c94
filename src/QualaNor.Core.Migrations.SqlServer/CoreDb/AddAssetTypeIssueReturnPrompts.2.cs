#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

/// <inheritdoc />
public partial class AddAssetTypeIssueReturnPrompts : Migration { }
