/*
 * Declares an Entity Framework Core migration for CoreDbContext, whose attributes let the
 * migrations tooling find it and order it by its id.
 */
using System.Data.Common;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration("20221026160949_AddReturnEventTriggers")]
    public partial class AddReturnEventTriggers : Migration
    {
        /// <summary>
        /// Empty parameterless constructor, which gives the migrations tooling a way to create the
        /// class.
        /// </summary>
        public AddReturnEventTriggers()
        {
        }
    }
}
