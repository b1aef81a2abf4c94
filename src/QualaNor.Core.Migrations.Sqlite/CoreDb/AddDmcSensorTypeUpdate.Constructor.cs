using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    /// <inheritdoc />
    public partial class AddDmcSensorTypeUpdate : Migration
    {
        /// <inheritdoc />
        public AddDmcSensorTypeUpdate()
        {
        }

    }
}
