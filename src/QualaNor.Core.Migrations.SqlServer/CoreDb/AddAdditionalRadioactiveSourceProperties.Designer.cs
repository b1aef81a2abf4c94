using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using QualaNor.Core;
using QualaNor.Core.Database;

#nullable disable

#pragma warning disable 612, 618

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [Microsoft.EntityFrameworkCore.Infrastructure.DbContext(typeof(QualaNor.Core.Database.CoreDbContext))]
    [Microsoft.EntityFrameworkCore.Migrations.Migration("20230228124933_AddAdditionalRadioactiveSourceProperties")]
    public partial class AddAdditionalRadioactiveSourceProperties : Migration
    {
    }
}
#pragma warning restore 612, 618
