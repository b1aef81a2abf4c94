/*
 * Declares part of an EF Core migration class with an empty, public, parameterless constructor.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddReportSubscription : Migration
    {
        public AddReportSubscription()
        {

        }


    }
}
