/*
 * Gives the partial EF Core migration AddZoneHierarchy an explicit public parameterless
 * constructor.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class AddZoneHierarchy : Migration
    {
        /// <summary>
        /// The body is empty, so construction only runs the implicit base Migration constructor.
        /// </summary>
        public AddZoneHierarchy()
        {
        }
    }
}
