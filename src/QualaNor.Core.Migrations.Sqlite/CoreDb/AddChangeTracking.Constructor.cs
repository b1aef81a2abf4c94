/*
 * Gives the partial Entity Framework Core migration class AddChangeTracking a public parameterless
 * constructor that adds no setup of its own.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddChangeTracking : Microsoft.EntityFrameworkCore.Migrations.Migration
    {
        /// <summary>
        /// The empty body leaves all initialization to the base Migration constructor.
        /// </summary>
        public AddChangeTracking()
        {
        }
    }
}
