using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using QualaNor.DataIntegration.DbModels;

namespace QualaNor.DataIntegration.Database
{
	/// <summary>
	/// The integration database: one table per kind of record waiting to be imported into the
	/// server, the failures of earlier uploads and the history of each upload.
	/// </summary>
	public class DataIntegrationDbContext : DbContext
	{
		public DataIntegrationDbContext( DbContextOptions options ) : base( options )
		{
		}

		public DbSet<CompanyImportModel> CompanyImports { get; set; }
		public DbSet<DepartmentImportModel> DepartmentImports { get; set; }
		public DbSet<QualificationTypeImportModel> QualificationTypeImports { get; set; }
		public DbSet<DoseLimitImportModel> DoseLimitImports { get; set; }
		public DbSet<UserImportModel> UserImports { get; set; }
		public DbSet<UserQualificationImportModel> UserQualificationImports { get; set; }
		public DbSet<BetaGammaActivityImportModel> BetaGammaActivityImports { get; set; }
		public DbSet<NeutronActivityImportModel> NeutronActivityImports { get; set; }
		public DbSet<ActivityIssueReturnPromptImportModel> ActivityIssueReturnPromptImports { get; set; }
		public DbSet<SensorImportModel> SensorImports { get; set; }
		public DbSet<BetaGammaIssueReturnImportModel> BetaGammaIssueReturnImports { get; set; }
		public DbSet<NeutronIssueReturnImportModel> NeutronIssueReturnImports { get; set; }

		public DbSet<ImportFailure> ImportFailures { get; set; }
		public DbSet<DbSetImportTransaction> TransactionHistory { get; set; }

		/// <summary>
		/// The model as SQL Server maps it (column types, indexes), for documenting the tables. No
		/// connection is opened.
		/// </summary>
		public static IModel GetSqlModel()
		{
			var options = new DbContextOptionsBuilder<DataIntegrationDbContext>()
				.UseSqlServer( "Server=localhost;Database=DataIntegration" )
				.Options;

			using var dbContext = new DataIntegrationDbContext( options );
			return dbContext.GetService<IDesignTimeModel>().Model;
		}
	}
}
