#pragma warning disable CA1814 // Prefer jagged arrays over multidimensional
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    [DbContext(typeof(CoreDbContext))]
    [Migration("20220801132619_AddCompaniesAndDepartments")]
    public partial class AddCompaniesAndDepartments : Migration
    {
    }
}
