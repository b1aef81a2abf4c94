/*
 * Declares an empty public constructor for the AddRoutineTesting SQLite migration.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddRoutineTesting : Migration
    {
        /// <summary>
        /// EF Core creates each migration it finds through this parameterless constructor.
        /// </summary>
        public AddRoutineTesting()
        {
        }
    }
}
