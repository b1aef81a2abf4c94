/*
 * Gives the partial migration class its EF Core Migration base and an empty public constructor.
 */
namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    using Microsoft.EntityFrameworkCore.Migrations;

    public partial class AddIssueReturnMoveRecords
    : Migration
    {
        public AddIssueReturnMoveRecords()
        {
        }
    }
}
