/*
 * Declares an Entity Framework Core migration class, whose only member is a parameterless
 * constructor that forwards to the Migration base.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.SensorTypes;
using QualaNor.SensorTypes.RadioactiveSource;
using QualaNor.Core.Database;
using QualaNor.Core;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class AddIsDetachedState : Migration
    {

        /// <summary>
        /// The constructor adds no setup of its own, so all initialization comes from the Migration
        /// base constructor.
        /// </summary>
        public AddIsDetachedState()
        : base() {
        }
    }
}
