/*
 * Declares an Entity Framework Core migration class with an empty public parameterless
 * constructor.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class RecordEventAcknowledgement : Migration
    {
        public RecordEventAcknowledgement()
        {
        }
    }
}
