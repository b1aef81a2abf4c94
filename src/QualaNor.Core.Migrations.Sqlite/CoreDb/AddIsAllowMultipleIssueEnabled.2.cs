#nullable disable

using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddIsAllowMultipleIssueEnabled : Migration
    {
    }
}
