using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb {
    [DbContext(typeof(CoreDbContext))]
    [Migration("20230621102310_AddRadioactiveSourceNuclideRelationship")]
    public partial class AddRadioactiveSourceNuclideRelationship : Migration {
    }
}
