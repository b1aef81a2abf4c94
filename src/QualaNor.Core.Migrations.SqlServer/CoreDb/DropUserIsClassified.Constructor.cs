/*
 * Declares an explicit, empty public parameterless constructor for this partial Entity Framework
 * Core migration class.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

#nullable disable

namespace QualaNor.Core.Migrations.SqlServer.CoreDb;

public partial class DropUserIsClassified : Migration
{
    /// <summary>
    /// The body is empty, so only the base Migration constructor runs.
    /// </summary>
    public DropUserIsClassified()
    {
    }
}
