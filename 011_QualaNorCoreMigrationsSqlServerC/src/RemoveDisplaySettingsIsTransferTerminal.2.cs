using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

using Microsoft.EntityFrameworkCore.Infrastructure;
using QualaNor.Core.Database;


using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;

/// <inheritdoc />
[DbContext(typeof(CoreDbContext))]
[Migration("20250214095911_RemoveDisplaySettingsIsTransferTerminal")]
public partial class RemoveDisplaySettingsIsTransferTerminal : Migration
{
}
