namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
	using Database;
	using Microsoft.EntityFrameworkCore;
	using Microsoft.EntityFrameworkCore.Infrastructure;
	using Microsoft.EntityFrameworkCore.Migrations;

	/// <inheritdoc />
	[DbContext(typeof(CoreDbContext))]
	[Migration("20250807110646_AddNuclideHalfLifeInterval")]
	public partial class AddNuclideHalfLifeInterval : Migration
	{
	}
}
