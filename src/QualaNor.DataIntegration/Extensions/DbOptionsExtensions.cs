/*
 * Chooses the EF Core database provider from the "DataIntegration" connection string. A missing or
 * empty string selects a SQLite file under the resolved app-data folder. A string containing "Data
 * Source" selects Oracle, and any other string selects SQL Server. Every branch uses single-query
 * loading and points migrations at its own provider's assembly.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Oracle.EntityFrameworkCore.Infrastructure;
using QualaNor.DataIntegration.Database;
using QualaNor.DataIntegration.Options;
using System;
using System.Collections.Generic;

namespace QualaNor.DataIntegration.Extensions
{
    public static class DbOptionsExtensions
    {
        public const string CONNECTION_STRING_NAME = "DataIntegration";

		public static void ConfigureDatabaseConnection( this DbContextOptionsBuilder optionsBuilder, IConfiguration configuration )
        {
			string connectionString = configuration.GetConnectionString( CONNECTION_STRING_NAME );

			if( string.IsNullOrEmpty( connectionString ) )
			{
				string importLocation = StorageOptions.ResolveAppDataLocation( configuration );
				// CreateDirectory does nothing if the folder already exists. SQLite needs the
				// folder to be present before it can create the .db file.
				System.IO.Directory.CreateDirectory( importLocation );
				var dbTypes = new Dictionary<Type, string> { { typeof( DataIntegrationDbContext ), "import" } };
				// Only DataIntegrationDbContext is mapped, and the fallback is also "import", so
				// every context type gets import.db. For example, the folder C:\App\App_Data
				// yields Filename=C:\App\App_Data/import.db.
				string dbName = dbTypes.GetValueOrDefault( optionsBuilder.Options.ContextType, "import" );
				connectionString = $"Filename={importLocation}/{dbName}.db";

				optionsBuilder.UseSqlite( connectionString, options =>
				{
					options.UseQuerySplittingBehavior( QuerySplittingBehavior.SingleQuery );
					options.MigrationsAssembly( "QualaNor.DataIntegration.Migrations.Sqlite" );
				} );
			}
			else if( connectionString.Contains( "Data Source" ) )
			{
				// The test is a case-sensitive substring match on "Data Source". Any string
				// containing those words goes to Oracle, whatever else it holds.
				optionsBuilder.UseOracle( connectionString, options =>
				{
					options.UseQuerySplittingBehavior( QuerySplittingBehavior.SingleQuery );
					options.MigrationsAssembly( "QualaNor.DataIntegration.Migrations.Oracle" );
				} );
			}
			else
			{
				optionsBuilder.UseSqlServer( connectionString, options =>
				{
					// Retry on transient failures is switched on only for SQL Server.
					options.EnableRetryOnFailure();
					options.UseQuerySplittingBehavior( QuerySplittingBehavior.SingleQuery );
					options.MigrationsAssembly( "QualaNor.DataIntegration.Migrations.SqlServer" );
				} );
			}
		}
    }
}
