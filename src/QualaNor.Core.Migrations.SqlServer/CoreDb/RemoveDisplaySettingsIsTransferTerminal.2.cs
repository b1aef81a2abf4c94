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
public partial class RemoveDisplaySettingsIsTransferTerminal : Migration
{
}
