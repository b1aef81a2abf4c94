/*
 * Gives this partial Entity Framework Core migration class a public parameterless constructor that
 * adds no setup of its own.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;
using System.Linq.Expressions;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddRadioactiveSourceWorkingLifeExtension : Migration
    {
        /// <summary>
        /// The body is empty, so building the migration runs only the base Migration constructor.
        /// </summary>
        public AddRadioactiveSourceWorkingLifeExtension()
        {
        }
    }
}
