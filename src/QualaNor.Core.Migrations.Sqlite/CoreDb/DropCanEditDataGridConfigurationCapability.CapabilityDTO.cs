/*
 * Part of an EF Core migration class, adding an empty parameterless constructor and a private
 * nested type that pairs a string ID with a Name.
 */
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.SensorTypes;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class DropCanEditDataGridConfigurationCapability : Migration
    {
        public DropCanEditDataGridConfigurationCapability()
        {
        }

        private class CapabilityDTO
        {
            public string ID { get; set; }
            public string Name { get; set; }
        }
    }
}
