using Microsoft.EntityFrameworkCore.Migrations;
#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class AddExplicitCapabilityRoles : Migration
    {
    }
}
