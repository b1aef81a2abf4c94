using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Qualanor.Core.Users;
using QualaNor.Core;
using QualaNor.Core.Sylenix;
using QualaNor.Core.Database;
using QualaNor.Core.Devices;
using QualaNor.Core.SensorTypes;
using QualaNor.Core.Shared.Conversion;
using QualaNor.Core.Shared.Extensions;

#nullable disable

#pragma warning disable 612, 618

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    public partial class AddAdditionalRadioactiveSourceProperties : Migration
    {
    }
}
#pragma warning restore 612, 618
