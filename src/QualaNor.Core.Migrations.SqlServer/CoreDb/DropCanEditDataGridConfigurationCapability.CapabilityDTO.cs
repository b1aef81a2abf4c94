/*
 * Declares a private nested class inside the migration that pairs a string ID with a Name, so both
 * values can travel together as one object.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    /// <inheritdoc />
    public partial class DropCanEditDataGridConfigurationCapability : Migration
    {
        /// <summary>
        /// Being private and nested, it is visible only to code within this migration class.
        /// </summary>
        private class CapabilityDTO
        {
            public string ID { get; set; }
            public string Name { get; set; }
        }
    }
}
