using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
	/// <inheritdoc />
	[DbContext(typeof(CoreDbContext))]
	[Migration("20250912155424_AddUserSecondaryId")]
	public partial class AddUserSecondaryId : Migration
	{
		
	}
}
