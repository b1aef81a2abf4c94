/*
 * Serves calibration sessions to a DevExpress object-binding data source. The constructor captures
 * the ambient service provider, and each call opens a scope, resolves the database context, maps
 * all calibration results and materializes them.
 */
using Sylenix.Mvc.Antipattern;
using DevExpress.DataAccess.ObjectBinding;
using Gemini.DoseLink.Shared.Models;
using Microsoft.Extensions.DependencyInjection;
using QualaNor.Core.Database;
using QualaNor.Modules.DoseLink.Helpers;
using System.ComponentModel;

namespace QualaNor.Modules.DoseLink.Models
{
	[DisplayName("MappedData")]
	[HighlightedClass]
	public class MappedDataSource
	{
		private readonly IServiceProvider serviceProvider;

		public MappedDataSource()
		{
			serviceProvider = CallContextServiceLocator.Locator?.ServiceProvider;
		}

		[HighlightedMember]
		public IList<CalibrationSession> CalibrationSessions()
		{
			using (var scope = serviceProvider.CreateScope())
			{
				using (var dbContext = scope.ServiceProvider.GetRequiredService<CoreDbContext>())
				{
					var mapper = new CalibrationMapper();

					// ToArray runs the query before the scope and context are disposed, so the
					// returned list stays usable afterwards.
					return mapper.MapToCalibrationSessions(dbContext.CalibrationResults).ToArray();
				}
			}
		}
	}
}
