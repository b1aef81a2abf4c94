#nullable disable

using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.Sqlite.CoreDb;


public partial class AddIsDetachedState : Migration
{
	/// <summary>
	/// Empty constructor; the attributes in AddIsDetachedState.cs bind this migration to CoreDbContext and its
	/// ordering identifier.
	/// </summary>
	public AddIsDetachedState()
	{
	}
}
