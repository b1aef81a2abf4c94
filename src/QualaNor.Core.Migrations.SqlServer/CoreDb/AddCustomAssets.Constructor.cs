/*
 * Gives the AddCustomAssets Entity Framework Core migration an explicit, empty public
 * parameterless constructor.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class AddCustomAssets : Migration
    {
        /// <summary>
        /// Running no setup means creating the migration adds no work.
        /// </summary>
        public AddCustomAssets()
        {
        }
    }
}
