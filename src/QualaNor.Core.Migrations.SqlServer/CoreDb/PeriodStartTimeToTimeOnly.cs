/*
 * Converts the PeriodStartTime column of the DoseLimits table to a nullable SQL Server time column
 * and keeps its values; the reverse step is refused.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using QualaNor.Core.Database;

namespace QualaNor.Core.Migrations.SqlServer.CoreDb
{
    [DbContext(typeof(CoreDbContext))]
    [Migration( "20221111151519_PeriodStartTimeToTimeOnly" )]
    public partial class PeriodStartTimeToTimeOnly : Migration
    {
        protected override void Up( MigrationBuilder migrationBuilder )
        {
            string oldColumn = "OldPeriodStartTime";
            // The column is renamed rather than dropped first, so its values stay readable for the
            // copy below.
            migrationBuilder.RenameColumn( "PeriodStartTime", "DoseLimits", oldColumn );
            migrationBuilder.AddColumn<TimeSpan>( "PeriodStartTime", "DoseLimits", "time", nullable: true );
            migrationBuilder.Sql( "UPDATE DoseLimits SET PeriodStartTime = CONVERT(time(7), [OldPeriodStartTime])" );
            migrationBuilder.DropColumn( oldColumn, "DoseLimits" );
        }

        protected override void Down( MigrationBuilder migrationBuilder )
        {
            // Rolling back this migration fails at run time instead of restoring the former column
            // type.
            throw new NotSupportedException( "Downward migration of PeriodStartTimeToTimeOnly is not supported in SQL Server." );
        }
    }
}
