/*
 * Gives the partial migration class an explicit parameterless constructor that only calls the base
 * Migration constructor.
 */
using Microsoft.EntityFrameworkCore.Migrations;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddOptionalUniqueConstraints : Migration
    {
        public AddOptionalUniqueConstraints() : base() 
        {
        }
    }
}
