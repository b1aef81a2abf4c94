namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    using Microsoft.EntityFrameworkCore.Migrations;

    public partial class AddUserComments : Migration
    {
    }
}
