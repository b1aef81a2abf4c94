using QualaNor.Core.Classes.Interfaces;
using QualaNor.Core.DbModels.Reporting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QualaNor.Core.Classes.Extensions
{
	public static class ReportDefinitionManagerExtensions
	{
		/// <summary>
		/// Retrieve all published definitions for a given view.
		/// </summary>
		public static IEnumerable<ReportDefinition> GetPublishedReportsForPath(this IReportDefinitionManager manager, string path)
		{
			// Only the manager is checked; a null path matches only definitions whose ViewPath is
			// null.
			ArgumentNullException.ThrowIfNull(manager, nameof(manager));

			// Collect reports that are set to IsPublished and based on the specified route to create a list of report views
			return manager
				.GetPublishedReports()
				.Where(m => m.ViewPath == path)
				.OrderBy(m => m.Title);
		}

		/// <summary>
		/// Retrieve a report definition that may be edited or published.
		/// </summary>
		public static ReportDefinition GetReportDefinition(this IReportDefinitionManager manager, Guid id)
		{
			// Searches all reports, not just published ones, so drafts can be opened for editing;
			// returns null when the id is unknown.
			return manager
				.GetAllReports()
				.FirstOrDefault(m => m.ID.Equals(id));
		}
	}
}
