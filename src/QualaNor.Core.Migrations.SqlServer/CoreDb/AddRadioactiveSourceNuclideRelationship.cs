using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230619115339_AddRadioactiveSourceNuclideRelationship")]
    public partial class AddRadioactiveSourceNuclideRelationship : Migration
    {
    }
}
