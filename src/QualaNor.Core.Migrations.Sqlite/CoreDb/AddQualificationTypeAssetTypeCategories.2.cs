#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    using Microsoft.EntityFrameworkCore.Infrastructure;
    using Microsoft.EntityFrameworkCore.Metadata;
    using Microsoft.EntityFrameworkCore.Migrations;

    using QualaNor.Core.Database;

    /// <inheritdoc />
    public partial class AddQualificationTypeAssetTypeCategories : Migration
    {
    }
}
