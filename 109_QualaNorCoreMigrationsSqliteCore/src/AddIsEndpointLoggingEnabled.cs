using Sylenix.CS.Universal.ObjectModel;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core.Database;
using QualaNor.Core.Framework.SettingTypes;
using QualaNor.Core.Types;
using QualaNor.Core.Types.SensorLog;
using QualaNor.Core.Sensors.Capabilities;
using QualaNor.Core.Sensors.Types;
using QualaNor.Core.Subscriptions.Database;
using QualaNor.Radiation.Types;

#nullable disable

namespace QualaNor.Core.Migrations.Sqlite.CoreDb
{
    public partial class AddIsEndpointLoggingEnabled : Migration
    {
        /// <summary>
        /// The migration tooling creates migration classes through a public parameterless
        /// constructor, so this one must stay public and take no arguments.
        /// </summary>
        public AddIsEndpointLoggingEnabled()
        {
        }
    }
}
